/*
 * Represents one session of a model, backed by a DataStorage element that carries the case entity
 * and by a folder on disk beside the document. Create builds the element, and Init reads its
 * fields back, works out the folder path and loads the payload. Depending on the storing type, the
 * payload comes either from the element's map or from the files in that folder. SetData updates
 * the in-memory map, updates the element too in project mode, and asks the calculation panel to
 * refresh. Notify reloads everything from the folder when an observed change arrives.
 */
using Autodesk.Revit.DB.ExtensibleStorage;

using Alviria.Revit.Entities;
using Alviria.Revit.Ixnotec;

using System;
using System.IO;
using System.Collections.Generic;

namespace Alviria.Revit.Sessions
{
    public class Session : IObserver
    {
        public int Id { get => _id; }
        public string Directory { get => _directory; }
        public bool HasChanges { get => _hasChanges; }
        public string ProjectLKID { get => _projectLkid; }
        public string ModelLKID { get => _modelLkid; set => _modelLkid = value; }
        public string Name { get => _name; }
        /// <summary>
        /// A boxed DateTime after Init; null on a session made by the parameterless Create.
        /// </summary>
        public ValueType CreationDateTime { get => _creationDateTime; }
        public SessionDataStoringType DataStoringType { get => _dataStoringType; }
        public DataStorage DataStorage { get => _storage; }
        public int DataSize
        {
            // Total payload in bytes, summed over all stored arrays; 0 when the map is empty or
            // null.
            get
            {
                int size = 0;
                if (_data != null && _data.Count > 0)
                {
                    foreach (var item in _data)
                        size += item.Value.Length;
                }

                GC.KeepAlive(this);
                return size;
            }
        }
        public IReadOnlyDictionary<string, byte[]> Data { get => _data; }

        /// <summary>
        /// Leaves the session uninitialised: id -1, no storage element and an empty map. In the
        /// default project mode, SetData on such a session throws because the element is null.
        /// </summary>
        protected Session()
        {
            _id = -1;
            _dataStoringType = SessionDataStoringType.SDST_PROJECT;
            _directory = string.Empty;
            _docFilepath = string.Empty;
            _projectLkid = string.Empty;
            _modelLkid = string.Empty;
            _name = string.Empty;
            _creationDateTime = null;
            _data = null;
            _hasChanges = false;
            _storage = null;

            _data = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Returns false, with no field changed, when the schema is missing or the element lacks a
        /// valid case entity.
        /// </summary>
        public bool Init(DataStorage element)
        {
            CaseEntitySchema schema = new CaseEntitySchema();
            if(schema.Schema != null)
            {
                Entity entity = element.GetEntity(schema.Schema);
                if(entity.IsValid())
                {
                    _name = schema.GetName(element);
                    _modelLkid = schema.GetLkid(element);
                    // Parses the text that Create wrote with DateTime.Now.ToString(); both calls
                    // use the current culture.
                    _creationDateTime = DateTime.Parse(schema.GetDateTime(element));
                    _dataStoringType = (SessionDataStoringType)schema.GetStoringType(element);
                    _id = schema.GetId(element);
                    _storage = element;
                    _docFilepath = element.Document.PathName;
                    // The document GUID from GuidUtils names the project folder; if the document
                    // has none, it is empty and Path.Combine leaves that level out.
                    _projectLkid = Utils.GuidUtils.GetDocumentGuid(element.Document);

                    // Folders are created level by level as document folder, Ixnotec, project
                    // GUID, model LKID, then id; e.g. model LKID M with id 2 ends in
                    // ...\Ixnotec\<project GUID>\M\2.
                    string ixnotecDir = Path.Combine(Path.GetDirectoryName(_docFilepath), "Ixnotec");
                    if (!System.IO.Directory.Exists(ixnotecDir))
                        System.IO.Directory.CreateDirectory(ixnotecDir);

                    string projectDir = Path.Combine(ixnotecDir, _projectLkid);
                    if (!System.IO.Directory.Exists(projectDir))
                        System.IO.Directory.CreateDirectory(projectDir);

                    string modelDir = Path.Combine(projectDir, _modelLkid);
                    if (!System.IO.Directory.Exists(modelDir))
                        System.IO.Directory.CreateDirectory(modelDir);

                    _directory = Path.Combine(modelDir, _id.ToString());
                    if (!System.IO.Directory.Exists(_directory))
                        System.IO.Directory.CreateDirectory(_directory);

                    switch (_dataStoringType)
                    {
                        case SessionDataStoringType.SDST_PROJECT:
                            // In project mode the element's map replaces the in-memory one.
                            _data = schema.GetData(element);
                            break;
                        case SessionDataStoringType.SDST_HDD:
                            // In disk mode every file under the folder, subfolders included, is
                            // stored under its bare file name. Two files with the same name in
                            // different subfolders therefore share one key, and the last one read
                            // wins. Each SetData call also triggers a panel refresh.
                            foreach (string filepath in System.IO.Directory.EnumerateFiles(_directory, "*.*", SearchOption.AllDirectories))
                            {
                                byte[] fileData = System.IO.File.ReadAllBytes(filepath);
                                string filename = Path.GetFileName(filepath);
                                SetData(filename, fileData);
                            }
                            break;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        static public Session Create()
        {
            return new Session();
        }

        /// <summary>
        /// Makes a new session of the model: a DataStorage element carrying the case entity (name,
        /// LKID, creation time, storing type and the next free id of that model). Must run inside a
        /// transaction. Returns null when the schema is missing.
        /// </summary>
        static public Session Create(Autodesk.Revit.DB.Document doc, string modelLkid, string name, SessionDataStoringType dataStoringType)
        {
            CaseEntitySchema schema = new CaseEntitySchema();
            if (schema.Schema == null)
                return null;

            // Ids are counted per model: start at 1 and go one past the highest id among sessions
            // with the same LKID, e.g. ids 1 and 3 give 4. Sessions of other models are skipped.
            int id = 1;
            using (var collector = new Autodesk.Revit.DB.FilteredElementCollector(doc))
            {
                foreach (Autodesk.Revit.DB.Element element in collector.OfClass(typeof(DataStorage)).ToElements())
                {
                    if (element.GetEntity(schema.Schema).IsValid() && schema.GetLkid(element) == modelLkid)
                        id = Math.Max(id, schema.GetId(element) + 1);
                }
            }

            DataStorage storage = DataStorage.Create(doc);
            // The entity has to be attached before the setters run, since each setter does nothing
            // on an element without a valid entity.
            storage.SetEntity(new Entity(schema.Schema));
            schema.SetName(storage, name);
            schema.SetLkid(storage, modelLkid);
            schema.SetDateTime(storage, DateTime.Now.ToString());
            schema.SetStoringType(storage, (int)dataStoringType);
            schema.SetId(storage, id);
            // Writes an explicit empty map so the data field starts out empty.
            schema.SetData(storage, new Dictionary<string, byte[]>());

            Session session = new Session();
            // Init reads the new element back, fills the fields and creates the folders; null is
            // returned if it fails.
            return session.Init(storage) ? session : null;
        }

        public void ClearData()
        {
            // Clears only the in-memory map; the element's stored map and the files on disk are
            // untouched.
            _data.Clear();
            GC.KeepAlive(this);
        }

        public void SetData(string filename, byte[] data)
        {
            // Adds a new entry or overwrites an existing one by file name.
            if (!_data.ContainsKey(filename))
                _data.Add(filename, data);
            else
                _data[filename] = data;

            // In project mode the whole map is re-encoded and written to the element on every
            // call, so this needs an open transaction and its cost grows with the total payload.
            if (_dataStoringType == SessionDataStoringType.SDST_PROJECT)
            {
                var schema = new CaseEntitySchema();
                schema.SetData(_storage, _data);
            }

            // Runs in both modes, after the map has been updated.
            ManagePanelHolder.Instance.Calculation.UpdateData();
            GC.KeepAlive(this);
        }

        public virtual void Notify()
        {
            _hasChanges = true;

            // Clearing first drops entries for files deleted from the folder since the last load.
            _data.Clear();
            foreach (string filepath in System.IO.Directory.EnumerateFiles(_directory, "*.*", SearchOption.AllDirectories))
            {
                byte[] fileData = System.IO.File.ReadAllBytes(filepath);
                string filename = Path.GetFileName(filepath);
                SetData(filename, fileData);
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// -1 until Init reads the stored id.
        /// </summary>
        private int _id;

        private SessionDataStoringType _dataStoringType;
        private string _directory;
        private string _docFilepath;

        private string _projectLkid;
        private string _modelLkid;

        private string _name;
        private ValueType _creationDateTime;

        private Dictionary<string, byte[]> _data;

        /// <summary>
        /// Set by Notify and never reset in this class.
        /// </summary>
        private bool _hasChanges;

        private DataStorage _storage;
    }
}
