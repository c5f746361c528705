/*
 * Builds an in-memory model from many schedule objects and fills it either from a
 * FireAnalyticalModel or from a text file of data blocks. The constructor creates every schedule
 * with this model as its owner. Create(model) or Initialize then attaches the parent model.
 * Initialize reads model properties, builds level axes and elements, and can normalize geometry.
 * UpdateComments copies element comments onto components, passes, vents and stairs, and rebuilds
 * tenant and pass data items from tenantsMap_ and cpassMap_. LoadStaticData reads raw data blocks
 * from a file into UndefinedScheldues and skips excluded block names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.Concurrent;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;
using Alviria.Revit.Pyrotext;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class IxnotecModel : IObjectBase
    {
        //*************************************************
        // Поля
        //*************************************************

        protected String lkid_ = String.Empty;
        protected String filepath_ = String.Empty;
        /// <summary>
        /// Typed reference to the source model, set together with Parent by Create(model) and
        /// Initialize. While it is null, UpdateComments does nothing.
        /// </summary>
        protected FireAnalyticalModel parentModel_ = null;
        /// <summary>
        /// Key Item1 is a tenant type number and Item2 a case number; the value lists component
        /// numbers. UpdateComments turns each entry into one TenantItem.
        /// </summary>
        protected Dictionary<Tuple<int, int>, List<int>> tenantsMap_ = new Dictionary<Tuple<int, int>, List<int>>();
        /// <summary>
        /// Maps a pass case number to pass numbers; UpdateComments turns each entry into a
        /// PassDataItem and makes sure a PassCaseItem exists for the key.
        /// </summary>
        protected Dictionary<int, List<int>> cpassMap_ = new Dictionary<int, List<int>>();
        protected Dictionary<ElementId, List<ElementId>> _separatorsMap = new Dictionary<ElementId, List<ElementId>>();
        protected Dictionary<ElementId, List<ElementId>> _doorsMap = new Dictionary<ElementId, List<ElementId>>();
        protected Dictionary<ElementId, List<ElementId>> _runsMap = new Dictionary<ElementId, List<ElementId>>();
        protected IProgressProvider _progress = null;

        //*************************************************
        // Методы
        //*************************************************

        protected IxnotecModel()
        {

            // The constructor is protected, so instances come only through the static Create
            // overloads. Each keyed schedule is built with this model passed in as its owner.
            Info = Info.Create();

            Datatype = Datatype.Create();
            
            Points = PointsScheldue.Create(this);
            LevAxis = LevAxeScheldue.Create(this);

            VentsV = VentVScheldue.Create(this);
            VentsH = VentHScheldue.Create(this);
            VentTypes = VentTypeScheldue.Create(this);

            Comps = CompScheldue.Create(this);
            GComps = GCompScheldue.Create(this);
            MComps = MCompScheldue.Create(this);

            CompTypes = CompTypeScheldue.Create(this);
            
            Passes = PassScheldue.Create(this);

            PassTypes = PassTypeScheldue.Create(this);

            Wayouts = WayoutScheldue.Create(this);

            BorderTypes = BorderTypeScheldue.Create(this);

            OutlineTypes = OutlineTypeScheldue.Create(this);

            WallTypes = WallTypeScheldue.Create(this);

            VolumeTypes = VolumeTypeScheldue.Create(this);

            Links = LinkScheldue.Create(this);

            Stairs = StairScheldue.Create(this);

            StairTypes = StairTypeScheldue.Create(this);

            ObstTypes = ObstTypeScheldue.Create(this);
            
            Railings = RailingScheldue.Create(this);

            TenTypes = TenTypeScheldue.Create(this);

            Tenants = TenantScheldue.Create(this);

            ECase = ECaseScheldue.Create(this);

            MovCases = MovCaseScheldue.Create(this);

            PJob = JobScheldue.Create(this);

            PassCases = PassCaseScheldue.Create(this);

            PassDatas = PassDataScheldue.Create(this);

            ObstCases = ObstCaseScheldue.Create(this);

            ObstDatas = ObstDataScheldue.Create(this);
            
            OutCases = OutCaseScheldue.Create(this);

            References = RefScheldue.Create(this);
            
            DSpace = DSpaceScheldue.Create(this);

            DTime = DTimeScheldue.Create(this);

            DSolv = DSolvScheldue.Create(this);

            Punkt = PunktScheldue.Create(this);

            TSpan = TSpanScheldue.Create(this);

            BCase = BCaseScheldue.Create(this);

            LCase = LCaseScheldue.Create(this);

            LCaseData = LCaseDataScheldue.Create(this);

            Colors = ColorScheldue.Create(this);

            SViews = SViewScheldue.Create(this);

            MFCases = MFCaseScheldue.Create(this);

            TCases = TCaseScheldue.Create(this);

            SSims = SSimScheldue.Create(this);

            SProc = ProcScheldue.Create(this);

            SProg = ProgScheldue.Create(this);

            FireCase = FireCaseScheldue.Create(this);

            Recaps = RecapScheldue.Create(this);
            
            AImageSet = ImgSetScheldue.Create(this);
            // The image sets are told apart by the integer passed to ImgSetScheldue.Create (1, 2,
            // 3); AImageSet uses the overload without a number.
            DImageSet = ImgSetScheldue.Create(1, this);
            RImageSet = ImgSetScheldue.Create(2, this);
            JImageSet = ImgSetScheldue.Create(3, this);

            Macro = TMacroScheldue.Create(this);

            Tags = TagScheldue.Create(this);

            Reports = ReportScheldue.Create(this);

            DocSet = DocSetScheldue.Create(this);

            VCams = VCamScheldue.Create(this);

            VDatas = VDataScheldue.Create(this);

            VShots = VShotScheldue.Create(this);

            TNetto = TNettoScheldue.Create(this);

            Groups = GroupScheldue.Create(this);

            GroupTypes = GroupTypeScheldue.Create(this);

            OClasses = OClassScheldue.Create(this);

            Layout = LayoutScheldue.Create(this);

            Titul = TitulScheldue.Create(this);

            //*************************************************
            // Потоковые массивы
            //*************************************************

            MFDatas = new List<MFDataScheldue>();

            // Unlike the schedules above, these list-based schedules start empty and are not given
            // this model at construction.
            RPoints = new List<RPointScheldue>();

            FPoints = new List<FPointScheldue>();

            Times = new List<TimeScheldue>();

            PathRegs = new List<PathRegScheldue>();

            TGraphs = new List<TGraphScheldue>();

            FGraphs = new List<FGraphScheldue>();

            PLinks = new List<PLinkScheldue>();

            NLinks = new List<NLinkScheldue>();

            OValues = new List<OValueScheldue>();

            PValues = new List<PValueScheldue>();

            VTSets = new List<VTSetScheldue>();

            OVSets = new List<OVSetScheldue>();

            VNames = new List<VNameScheldue>();

            VGroups = new List<VGroupScheldue>();

            MValues = new List<MValueScheldue>();

            AImages = new List<AImgScheldue>();

            SMeshs = new List<SMeshScheldue>();

            Templates = new List<TemplateScheldue>();

            Docs = new List<DocScheldue>();

            SValues = new List<SValueScheldue>();

            // Holds the data blocks accepted by LoadStaticData; it is cleared at the start of each
            // load.
            UndefinedScheldues = new List<UndefinedScheldue>();
        }

        //*************************************************

        public static IxnotecModel Create(FireAnalyticalModel model)
        {
            var rval = new IxnotecModel();
            rval.parentModel_ = model;
            // Both links are set: Parent is the general owner link, and parentModel_ is the typed
            // one that UpdateComments reads.
            rval.Parent = model;
            return rval;
        }

        //*************************************************

        public static IxnotecModel Create()
        {
            // Leaves parentModel_ null, so UpdateComments is a no-op until Initialize succeeds.
            return new IxnotecModel();
        }

        //*************************************************

        public virtual bool LoadStaticData(String filepath)
        {
            // A missing file returns false before the clear, so the previously loaded
            // UndefinedScheldues are kept.
            if (!File.Exists(filepath))
            {
                return false;
            }
            // Clearing first means a second load replaces the earlier blocks rather than appending
            // to them.
            UndefinedScheldues.Clear();
            // FileShare.ReadWrite allows the open to succeed even while another process has the
            // file open for writing.
            var fs = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var reader = new StreamReader(new BufferedStream(new BufferedStream(fs)));
            var exlist = Pyrotext.MainCfg.Instance.ExcludedTypeData.GetExcludingNames();
            foreach (var pair in ExtractDataBlocks(reader))
            {
                // Only the block name is lowercased before the lookup, so the excluded names match
                // only if they are stored in lowercase.
                if (!exlist.Contains(pair.Key.ToLower()))// Пропуск исключаемых блоков данных
                {
                    var item = UndefinedScheldue.Create(pair.Key, this);
                    // A block whose Parse returns false is dropped with no error. The method still
                    // returns true, even when no block was accepted.
                    if (item.Parse(pair.Value))
                    {
                        UndefinedScheldues.Add(item);
                    }
                }
            }
            return true;
        }

        //*************************************************

        public virtual void Normalize()
        {
            // Pass geometry is normalized before vent geometry.
            NormalizePassGeometry();
            NormalizeVentGeometry();
        }

        //*************************************************

        public virtual void UpdateComments()
        {
            if (parentModel_ != null)
            {
                // For each component with a link, the element list is scanned for a non-null,
                // still valid element whose integer id equals link.ObjectId. On the first match
                // the comment goes to both the Comps item and the GComps item under the same key,
                // and the object properties are parsed again.
                foreach (var item in Comps.Items)
                {
                    var link = GetLink(item.Value);
                    if (link != null)
                    {
                        // Expects GComps to hold an item under the same key as the component,
                        // since it is read by that key without a check.
                        var mitem = GComps.Items[item.Key];
                        foreach (var modelItem in parentModel_.GetElements())
                        {
                            // The null and IsValid checks come before Id is read, so stale or
                            // empty entries in the element list are skipped.
                            if (modelItem.Value != null && modelItem.Value.IsValid && modelItem.Value.Id.IntegerValue == link.ObjectId)
                            {
                                var element = parentModel_.GetElement(new ElementId(link.ObjectId));
                                item.Value.Comment = element.GetComment();
                                mitem.Comment = element.GetComment();
                                ParseObjectProperties(item.Value);
                                break;
                            }
                        }
                    }
                }

                TenantItem titem;
                // Tenants are cleared and rebuilt on every call. With Number = Count + 1, the
                // entries (3,1)->[5,6] and (3,2)->[7] become tenants 1 and 2, both with TenTypeNum
                // 3 and one case number each (1 and 2).
                Tenants.Items.Clear();
                foreach (var item in tenantsMap_)
                {
                    titem = TenantItem.Create();
                    titem.Parent = Tenants;
                    titem.TenTypeNum = item.Key.Item1;
                    titem.CaseNums.Add(item.Key.Item2);
                    titem.CompNums = item.Value;
                    titem.Number = Tenants.Items.Count + 1;
                    Tenants.Items.Add(titem.Number, titem);
                }

                // Same lookup as for components, but only the pass item's own Comment is set;
                // there is no parallel schedule.
                foreach (var item in Passes.Items)
                {
                    var link = GetLink(item.Value);
                    if (link != null)
                    {
                        foreach (var modelItem in parentModel_.GetElements())
                        {
                            if (modelItem.Value != null && modelItem.Value.IsValid && modelItem.Value.Id.IntegerValue == link.ObjectId)
                            {
                                var element = parentModel_.GetElement(new ElementId(link.ObjectId));
                                item.Value.Comment = element.GetComment();
                                ParseObjectProperties(item.Value);
                                break;
                            }
                        }
                    }
                }

                PassCaseItem psitem;
                // Pass case 1 is created if it is missing, so at least that case exists before the
                // cases from cpassMap_ are added.
                if (!PassCases.Items.ContainsKey(1))
                {
                    psitem = PassCaseItem.Create();
                    psitem.Parent = PassCases;
                    psitem.Number = 1;
                    if (!PassCases.Items.ContainsKey(psitem.Number))
                    {
                        PassCases.Items.Add(psitem.Number, psitem);
                    }
                }

                PassDataItem pditem;
                // PassDatas is not cleared here, so each call adds one item per map entry. Each
                // item is numbered after the existing count, with OpenCoef 0 and a single pass
                // case. With an empty PassDatas, entries 1->[4,5] and 2->[6] become data items 1
                // and 2.
                foreach (var item in cpassMap_)
                {
                    pditem = PassDataItem.Create();
                    pditem.Parent = PassDatas;
                    pditem.OpenCoef = 0;
                    pditem.PassCases.Add(item.Key);
                    pditem.Passes = item.Value;
                    pditem.Number = PassDatas.Items.Count + 1;
                    PassDatas.Items.Add(pditem.Number, pditem);

                    psitem = PassCaseItem.Create();
                    psitem.Parent = PassCases;
                    psitem.Number = item.Key;
                    // An existing case is kept, so a map key of 1 does not duplicate the case 1
                    // added above.
                    if (!PassCases.Items.ContainsKey(psitem.Number))
                    {
                        PassCases.Items.Add(psitem.Number, psitem);
                    }
                }

                // Vertical vents, then horizontal vents, then stairs take their comments through
                // the same id-matching scan as passes.
                foreach (var item in VentsV.Items)
                {
                    var link = GetLink(item.Value);
                    if (link != null)
                    {
                        foreach (var modelItem in parentModel_.GetElements())
                        {
                            if (modelItem.Value != null && modelItem.Value.IsValid && modelItem.Value.Id.IntegerValue == link.ObjectId)
                            {
                                var element = parentModel_.GetElement(new ElementId(link.ObjectId));
                                item.Value.Comment = element.GetComment();
                                ParseObjectProperties(item.Value);
                                break;
                            }
                        }
                    }
                }

                foreach (var item in VentsH.Items)
                {
                    var link = GetLink(item.Value);
                    if (link != null)
                    {
                        foreach (var modelItem in parentModel_.GetElements())
                        {
                            if (modelItem.Value != null && modelItem.Value.IsValid && modelItem.Value.Id.IntegerValue == link.ObjectId)
                            {
                                var element = parentModel_.GetElement(new ElementId(link.ObjectId));
                                item.Value.Comment = element.GetComment();
                                ParseObjectProperties(item.Value);
                                break;
                            }
                        }
                    }
                }

                foreach (var item in Stairs.Items)
                {
                    var link = GetLink(item.Value);
                    if (link != null)
                    {
                        foreach (var modelItem in parentModel_.GetElements())
                        {
                            if (modelItem.Value != null && modelItem.Value.IsValid && modelItem.Value.Id.IntegerValue == link.ObjectId)
                            {
                                var element = parentModel_.GetElement(new ElementId(link.ObjectId));
                                item.Value.Comment = element.GetComment();
                                ParseObjectProperties(item.Value);
                                break;
                            }
                        }
                    }
                }
                // Model-level properties are parsed after all object comments have been refreshed.
                ParseModelProperties();
            }
        }

        //*************************************************

        public virtual bool Initialize(FireAnalyticalModel model, bool normalize)
        {
            // Needs a non-null model whose Representation is non-null and valid. Otherwise it
            // returns false and leaves Parent and parentModel_ as they were.
            if (model != null && model.Representation != null && model.Representation.IsValidObject)
            {
                Parent = model;
                parentModel_ = model;
                // Model properties, level axes and elements are built in this order, each call
                // following the one before.
                ParseModelProperties();
                CreateLevAxis();
                CreateElements();
                if (normalize)
                {
                    // Normalization runs only on request, after elements exist, and applies the
                    // pass-then-vent order from Normalize.
                    Normalize();
                }
                return true;
            }
            return false;
        }

        //*************************************************
    }
}
