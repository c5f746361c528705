/*
 * Provides interop cleanup helpers and a text-file localization layer, plus a table of fixed
 * user-facing strings. Context nodes hold an unmanaged buffer or pointer and release it on
 * Dispose, and marshal_context disposes every node placed in its list. LanguageDict parses one
 * language file into a key/value map. Localizer keeps static state (a registry of loaded
 * dictionaries keyed by language code, plus one active dictionary), so Init must run before LOC
 * returns anything other than its fallback. StringConstants holds the message and label texts as
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;

namespace msclr.interop
{
    /// <summary>
    /// Base type shared by both context node classes, which marshal_context can then hold in one
    /// list.
    /// </summary>
    internal class context_node_base
    {
        public context_node_base()
        {
        }

        /// <summary>
        /// Static and writable, so the value is shared by every caller and any code can change it.
        /// </summary>
        public static bool _Needs_Context = true;
    }
}

namespace msclr.interop
{
    /// <summary>
    /// Wraps a narrow-character pointer and passes it to Module1.der when disposed.
    /// </summary>
    internal class CharContextNode : context_node_base, IDisposable
    {
        /// <summary>
        /// No member shown here assigns this pointer, so it keeps its default unless set elsewhere.
        /// </summary>
        unsafe private sbyte* _ptr;

        /// <summary>
        /// Passes the stored pointer to Module1.der. GC.KeepAlive keeps the instance reachable
        /// until the call has returned.
        /// </summary>
        unsafe private void Destruct()
        {
            Module1.der((void*)_ptr);
            GC.KeepAlive(this);
        }

        unsafe private void Release()
        {
            Module1.der((void*)_ptr);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both branches pass the same pointer to Module1.der, so the result does not depend on the
        /// disposing flag.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Module1.der((void*)_ptr);
                GC.KeepAlive(this);
            }
            else
            {
                Release();
            }
        }

        /// <summary>
        /// SuppressFinalize follows the explicit release so that a finalizer, if present, does not
        /// run the release a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace msclr.interop
{
    /// <summary>
    /// Owns an unmanaged UTF-16 copy of a managed string and frees it on Dispose. Any pointer
    /// handed out by the constructor stays valid only until then.
    /// </summary>
    internal class WideCharContextNode : context_node_base, IDisposable
    {
        private IntPtr _ip;

        /// <summary>
        /// Copies the string into unmanaged memory and writes the buffer address through the
        /// caller's pointer. The caller must not use that address after this node is disposed.
        /// </summary>
        public unsafe WideCharContextNode(char** _to_object, string _from_object)
        {
            // Marshal.StringToHGlobalUni returns IntPtr.Zero for a null string, so _ip and the
            // caller's pointer become null in that case.
            IntPtr intPtr = Marshal.StringToHGlobalUni(_from_object);
            _ip = intPtr;
            *_to_object = (char*)_ip.ToPointer();
            GC.KeepAlive(this);
        }

        private void Destruct()
        {
            FreeBuffer();
        }

        /// <summary>
        /// Frees the buffer only when one was allocated. This covers the zero pointer produced from
        /// a null string.
        /// </summary>
        private void FreeBuffer()
        {
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both branches call FreeBuffer, so disposal by a caller and by finalization free memory
        /// the same way.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                FreeBuffer();
            }
            else
            {
                FreeBuffer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace msclr.interop
{
    /// <summary>
    /// Collects objects whose lifetime should end with the context, then disposes them together
    /// when the context is disposed.
    /// </summary>
    internal class marshal_context : IDisposable
    {
        /// <summary>
        /// Entries are disposed in insertion order. Entries that are not IDisposable stay in the
        /// list and are skipped.
        /// </summary>
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        /// <summary>
        /// Walks the list from first to last and calls Dispose on each IDisposable entry. The list
        /// is not cleared afterwards, so a second call disposes the same entries again.
        /// </summary>
        private void CleanUp()
        {
            IDisposable disposable = default(IDisposable);
            LinkedList<object>.Enumerator enumerator = this._clean_up_list.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    // The "as" cast returns null for entries that are not IDisposable, and the
                    // null check that follows skips them.
                    disposable = (enumerator.Current as IDisposable);
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                while (enumerator.MoveNext());
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Cleanup runs only on explicit disposal. With disposing false, nothing is released.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

namespace Alviria.Utils.Locale
{
    /// <summary>
    /// One language: a code and a display name taken from the file's first line, and a map from
    /// message keys to translated text.
    /// </summary>
    internal class LanguageDict
    {
        private string m_Code;

        private string m_Name;

        /// <summary>
        /// Filled by Read. When a key repeats, the first occurrence is kept.
        /// </summary>
        private Dictionary<string, string> m_Dict;

        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public Dictionary<string, string> Dict
        {
            get
            {
                return m_Dict;
            }
            set
            {
                m_Dict = value;
            }
        }

        /// <summary>
        /// Code and Name start as empty strings rather than null, so Code is always usable as a
        /// Dictionary key in Localizer.
        /// </summary>
        public LanguageDict()
        {
            string text = string.Empty;
            m_Code = text;
            text = string.Empty;
            m_Name = text;
            m_Dict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns false only when the file does not exist. Otherwise it returns the result of
        /// Read(Stream) and closes the file through the using block.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Read(string filepath)
        {
            if (!File.Exists(filepath))
            {
                GC.KeepAlive(this);
                return false;
            }
            bool result;
            using (FileStream fileStream = File.OpenRead(filepath))
            {
                result = Read(fileStream);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The first line is the header and each later line is a "key value" entry. Lines before
        /// and after parsing are trimmed. Always returns true, even for an empty stream, and leaves
        /// Code and Name empty when the header is missing or short.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Read(Stream stream)
        {
            // The reader is not disposed here, so closing the underlying stream stays with the
            // caller.
            StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
            int num = 0;
            for (string text = streamReader.ReadLine(); text != null; text = streamReader.ReadLine())
            {
                text = text.Trim();
                // Line index 0 is always treated as the header, even when it is blank.
                if (num == 0)
                {
                    // An empty separator array makes Split break on any whitespace character and
                    // keep empty entries. For example, "en English" gives Code "en" and Name
                    // "English", while a doubled space between the two yields an empty Name.
                    char[] separator = new char[0];
                    string[] array = text.Split(separator);
                    if (array.Length >= 2)
                    {
                        m_Code = array[0];
                        m_Name = array[1];
                    }
                }
                else if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                {
                    char[] anyOf = new char[2]
                    {
                        ' ',
                        '\t'
                    };
                    // Finds the first space or tab. A line without one has no value and is
                    // skipped.
                    int num2 = text.IndexOfAny(anyOf);
                    if (num2 >= 0)
                    {
                        // For "BTN_OK   Accept now" the split index is 6, so the key is "BTN_OK"
                        // and the value is "Accept now" after trimming the leading spaces.
                        string text2 = text.Substring(0, num2).Trim();
                        string item = text.Substring(num2).Trim();
                        // Keeps the earliest definition of a key, so later duplicates in the same
                        // file are ignored rather than throwing from Add.
                        if (!m_Dict.ContainsKey(text2))
                        {
                            m_Dict.Add(text2, item);
                        }
                    }
                }
                num++;
            }
            GC.KeepAlive(this);
            return true;
        }
    }
}

namespace Alviria.Utils.Locale
{
    /// <summary>
    /// Static facade over the loaded dictionaries. Its state lasts for the process and is shared by
    /// every caller.
    /// </summary>
    internal class Localizer
    {
        /// <summary>
        /// Null until an Init call loads a dictionary. While null, LOC returns its fallback.
        /// </summary>
        private static LanguageDict s_ActiveLanguageDict = null;

        /// <summary>
        /// Keyed by LanguageDict.Code. Files without a usable header all share the empty-string
        /// key, so only the first of them is kept.
        /// </summary>
        private static Dictionary<string, LanguageDict> s_Dictionaries = new Dictionary<string, LanguageDict>();

        private Localizer()
        {
        }

        /// <summary>
        /// Registers one dictionary from a stream. It becomes active only when none is active yet.
        /// A null stream returns false; any other stream returns true, because Read(Stream) always
        /// succeeds.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Init(Stream stream)
        {
            if (stream != null)
            {
                LanguageDict languageDict = new LanguageDict();
                if (languageDict.Read(stream))
                {
                    if (s_ActiveLanguageDict == null)
                    {
                        s_ActiveLanguageDict = languageDict;
                    }
                    // A code that is already registered keeps its earlier dictionary. The new one
                    // can still become active in that case.
                    if (!s_Dictionaries.ContainsKey(languageDict.Code))
                    {
                        s_Dictionaries.Add(languageDict.Code, languageDict);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads in priority order: rootFolder/lang.text is made active even when another
        /// dictionary is already active; rootFolder/lang/lang.text is used only when nothing is
        /// active yet; then every top-level *.txt file in rootFolder/lang is registered. Returns
        /// true when any dictionary is active afterwards, including one set by an earlier call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Init(string rootFolder)
        {
            string path = Path.Combine(rootFolder, "lang");
            if (File.Exists(Path.Combine(rootFolder, "lang.text")))
            {
                LanguageDict languageDict = new LanguageDict();
                if (languageDict.Read(Path.Combine(rootFolder, "lang.text")))
                {
                    // Unlike the other branches, this replaces any dictionary made active by a
                    // previous Init call.
                    s_ActiveLanguageDict = languageDict;
                    if (!s_Dictionaries.ContainsKey(languageDict.Code))
                    {
                        s_Dictionaries.Add(languageDict.Code, languageDict);
                    }
                }
            }
            if (s_ActiveLanguageDict == null && File.Exists(Path.Combine(path, "lang.text")))
            {
                LanguageDict languageDict2 = new LanguageDict();
                if (languageDict2.Read(Path.Combine(path, "lang.text")))
                {
                    s_ActiveLanguageDict = languageDict2;
                    if (!s_Dictionaries.ContainsKey(languageDict2.Code))
                    {
                        s_Dictionaries.Add(languageDict2.Code, languageDict2);
                    }
                }
            }
            // lang.text ends in .text, so the *.txt search below does not pick it up again.
            if (Directory.Exists(path))
            {
                IEnumerator<string> enumerator = Directory.EnumerateFiles(path, "*.txt", SearchOption.TopDirectoryOnly).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string current = enumerator.Current;
                        LanguageDict languageDict3 = new LanguageDict();
                        if (languageDict3.Read(current))
                        {
                            // The first *.txt file enumerated becomes active only when neither
                            // lang.text was found. Enumeration order is decided by the file
                            // system.
                            if (s_ActiveLanguageDict == null)
                            {
                                s_ActiveLanguageDict = languageDict3;
                            }
                            if (!s_Dictionaries.ContainsKey(languageDict3.Code))
                            {
                                s_Dictionaries.Add(languageDict3.Code, languageDict3);
                            }
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            // The int is turned back into a bool, so the result is simply whether an active
            // dictionary exists.
            int result;
            if (s_ActiveLanguageDict != null)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result != 0;
        }

        /// <summary>
        /// Uses the directory of the assembly that contains Localizer as the root folder.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Init()
        {
            return Init(Path.GetDirectoryName(typeof(Localizer).Assembly.Location));
        }

        /// <summary>
        /// Looks the key up only in the active dictionary. It returns defaultValue when nothing is
        /// active or the key is absent.
        /// </summary>
        public static string LOC(string code, string defaultValue)
        {
            // Dictionary.ContainsKey throws ArgumentNullException for a null key, but only once a
            // dictionary is active.
            if (s_ActiveLanguageDict != null && s_ActiveLanguageDict.Dict.ContainsKey(code))
            {
                return s_ActiveLanguageDict.Dict[code];
            }
            return defaultValue;
        }

        /// <summary>
        /// Same lookup as the two-argument overload, but falls back to the key itself. An
        /// untranslated key therefore shows up as its own text.
        /// </summary>
        public static string LOC(string code)
        {
            if (s_ActiveLanguageDict != null && s_ActiveLanguageDict.Dict.ContainsKey(code))
            {
                return s_ActiveLanguageDict.Dict[code];
            }
            return code;
        }

        /// <summary>
        /// Matches the argument against a registered Code first, then against each dictionary's
        /// Name. For example, "en" or "English" would both select a dictionary whose header is "en
        /// English".
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetActiveLanguageDict(string code)
        {
            if (s_Dictionaries.ContainsKey(code))
            {
                s_ActiveLanguageDict = s_Dictionaries[code];
                return true;
            }
            // When several dictionaries share a Name, the first one enumerated wins.
            foreach (KeyValuePair<string, LanguageDict> dictionary in s_Dictionaries)
            {
                if (dictionary.Value.Name == code)
                {
                    s_ActiveLanguageDict = dictionary.Value;
                    return true;
                }
            }
            // On failure the active dictionary is left unchanged.
            return false;
        }

        /// <summary>
        /// Returns the live registry rather than a copy, so callers that change it change what
        /// SetActiveLanguageDict can find.
        /// </summary>
        public static Dictionary<string, LanguageDict> GetDictionaries()
        {
            return s_Dictionaries;
        }
    }
}

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Holds fixed user-facing texts as public static fields. They are not readonly, so code can
    /// overwrite them at runtime.
    /// </summary>
    internal class StringConstants
    {
        /// <summary>
        /// Both Localize overloads have empty bodies, so calling them leaves every field unchanged.
        /// </summary>
        public static void Localize(string rootFolder)
        {
        }

        public static void Localize()
        {
        }

        public StringConstants()
        {
        }

        public static string APPLICATION_NAME = "ALVIRIA:Ixnotec";

        /// <summary>
        /// Labels for the kinds of source data values, such as people count, density and floors.
        /// </summary>
        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_TNS = "Cуммарное количество людей в помещении для всех групп населенности (чел)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_TDS = "Суммарная плотность людей в помещении для всех групп населенности (чел/м2)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_KNETTO = "Коэффициент нетто площади помещения (чел/м2)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_TNBASE = "Базовое количество людей в помещении (чел)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_TDNETTO = "Плотность нетто (чел)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_TDBRUTTO = "Плотность брутто (чел)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_TN = "Количество людей в помещении (чел)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_TD = "Плотность распределения людей в помещении (чел)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_EXT = "Выход из здания (да/нет)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_PS = "Состояние прохода (коэф.открыости)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_BN = "Возгорания (да/нет)";

        public static string FLAT_TEXT_SOURCE_DATA_VALUETYPE_FLR = "Этажи";

        /// <summary>
        /// Names of the stages of building the analytical model, for progress reporting.
        /// </summary>
        public static string MODEL_CREATION_STAGES_DATA_PREPARING = "Подготовка данных";

        public static string MODEL_CREATION_STAGES_LEVELS_HANDLING = "Обработка урованей";

        public static string MODEL_CREATION_STAGES_GRIDS_HANDLING = "Обработка сеток";

        public static string MODEL_CREATION_STAGES_ROOMS_HANDLING = "Обработка помещений";

        public static string MODEL_CREATION_STAGES_DOORS_HANDLING = "Обработка дверей";

        public static string MODEL_CREATION_STAGES_WINDOWS_AND_OPENINGS_HANDLING = "Обработка окон и прочих вертикальных отверстий";

        public static string MODEL_CREATION_STAGES_STAIRS_HANDLING = "Обработка лестниц";

        public static string MODEL_CREATION_STAGES_SEPARATORS_HANDLING = "Обработка разделителей помещений";

        public static string MODEL_CREATION_STAGES_TOPOLOGY_HANDLING = "Добавление топологических точек";

        public static string MODEL_CREATION_STAGES_PASS_VISUALISATION = "Создание визуализаций проходов";

        public static string MODEL_CREATION_STAGES_VENTV_VISUALISATION = "Создание визуализаций вертикальных отверстий";

        public static string MODEL_CREATION_STAGES_VENTH_VISUALISATION = "Создание визуализаций горизонтальных отверстий";

        public static string MODEL_CREATION_STAGES_STAIR_VISUALISATION = "Создание визуализаций лестниц";

        public static string MODEL_CREATION_STAGES_RAILING_VISUALISATION = "Создание визуализаций ограждений";

        public static string MODEL_CREATION_STAGES_COMP_VISUALISATION = "Создание визуализаций помещений";

        /// <summary>
        /// Start, end and failure messages for each creation step, including geometry creation,
        /// saving, and the data-preparation checks.
        /// </summary>
        public static string MODEL_CREATION_START_MSG = "Начало создания аналитической модели";

        public static string MODEL_CREATION_LEVEL_CREATION_START_MSG = "Начало создания этажей";

        public static string MODEL_CREATION_LEVEL_CREATION_END_MSG = "Создание этажей завершено";

        public static string MODEL_CREATION_GRID_CREATION_START_MSG = "Начало создания осей";

        public static string MODEL_CREATION_GRID_CREATION_END_MSG = "Создание осей завершено";

        public static string MODEL_CREATION_COMP_CREATION_START_MSG = "Начало создания помещений";

        public static string MODEL_CREATION_COMP_CREATION_END_MSG = "Создание помещений завершено";

        public static string MODEL_CREATION_DOORS_CREATION_START_MSG = "Начало создания проходов на местах дверей";

        public static string MODEL_CREATION_DOORS_CREATION_END_MSG = "Создание проходов на местах дверей завершено";

        public static string MODEL_CREATION_VENTV_CREATION_START_MSG = "Начало создания вертикальных отверстий";

        public static string MODEL_CREATION_VENTV_CREATION_END_MSG = "Создание вертикальных отверстий завершено";

        public static string MODEL_CREATION_STAIRS_CREATION_START_MSG = "Начало создания лестниц";

        public static string MODEL_CREATION_STAIRS_CREATION_END_MSG = "Создание лестниц завершено";

        public static string MODEL_CREATION_DIVIDERS_CREATION_START_MSG = "Начало создания проходов на местах разделителей помещений";

        public static string MODEL_CREATION_DIVIDERS_CREATION_END_MSG = "Создание проходов на местах разделителей помещений завершено";

        public static string MODEL_CREATION_TOPOLOGY_POINTS_START_MSG = "Начало уточнения топологических точек";

        public static string MODEL_CREATION_TOPOLOGY_POINTS_END_MSG = "Уточнение топологических точек завершено";

        public static string MODEL_CREATION_SUCCESS_MSG = "Аналитическая модель успешно создана";

        public static string MODEL_CREATION_FAILED_MSG = "Создание аналитической модели прервано пользователем";

        public static string MODEL_CREATION_ANALYTICAL_VIEW_CREATION_START_MSG = "Начало создания вида аналитической модели";

        public static string MODEL_CREATION_ANALYTICAL_VIEW_CREATION_END_MSG = "Создание вида аналитической модели завершено";

        public static string MODEL_CREATION_ANALYTICAL_VIEW_CREATION_ABORT_MSG = "Создание вида аналитической модели прервано пользователем";

        public static string MODEL_CREATION_ANALYTICAL_PASS_GEOMETRY_CREATION_START_MSG = "Начало создания геометрических представлений проходов";

        public static string MODEL_CREATION_ANALYTICAL_PASS_GEOMETRY_CREATION_END_MSG = "Создание геометрических представлений проходов завершено";

        public static string MODEL_CREATION_ANALYTICAL_PASS_GEOMETRY_CREATION_FAILED_MSG = "Не удалось создать геометрию прохода";

        public static string MODEL_CREATION_ANALYTICAL_VENTV_GEOMETRY_CREATION_START_MSG = "Начало создания геометрических представлений вертикальных отверстий";

        public static string MODEL_CREATION_ANALYTICAL_VENTV_GEOMETRY_CREATION_END_MSG = "Создание геометрических представлений вертикальных отверстий завершено";

        public static string MODEL_CREATION_ANALYTICAL_VENTV_GEOMETRY_CREATION_FAILED_MSG = "Не удалось создать геометрию вертикального отверстия";

        public static string MODEL_CREATION_ANALYTICAL_VENTH_GEOMETRY_CREATION_START_MSG = "Начало создания геометрических представлений горизонтальных отверстий";

        public static string MODEL_CREATION_ANALYTICAL_VENTH_GEOMETRY_CREATION_END_MSG = "Создание геометрических представлений горизонтальных отверстий завершено";

        public static string MODEL_CREATION_ANALYTICAL_VENTH_GEOMETRY_CREATION_FAILED_MSG = "Не удалось создать геометрию горизонтального отверстия";

        public static string MODEL_CREATION_ANALYTICAL_STAIR_GEOMETRY_CREATION_START_MSG = "Начало создания геометрических представлений лестниц";

        public static string MODEL_CREATION_ANALYTICAL_STAIR_GEOMETRY_CREATION_END_MSG = "Создание геометрических представлений лестниц завершено";

        public static string MODEL_CREATION_ANALYTICAL_STAIR_GEOMETRY_CREATION_FAILED_MSG = "Не удалось создать геометрию лестницы";

        public static string MODEL_CREATION_ANALYTICAL_RAILINGS_GEOMETRY_CREATION_START_MSG = "Начало создания геометрических представлений ограждений";

        public static string MODEL_CREATION_ANALYTICAL_RAILINGS_GEOMETRY_CREATION_END_MSG = "Создание геометрических представлений ограждений завершено";

        public static string MODEL_CREATION_ANALYTICAL_RAILINGS_GEOMETRY_CREATION_FAILED_MSG = "Не удалось создать геометрию ограждения";

        public static string MODEL_CREATION_ANALYTICAL_COMPS_GEOMETRY_CREATION_START_MSG = "Начало создания геометрических представлений помещений";

        public static string MODEL_CREATION_ANALYTICAL_COMPS_GEOMETRY_CREATION_END_MSG = "Создание геометрических представлений помещений завершено";

        public static string MODEL_CREATION_ANALYTICAL_COMPS_GEOMETRY_CREATION_FAILED_MSG = "Не удалось создать геометрию помещения";

        public static string MODEL_CREATION_SAVE_DB_CHANGES_START_MSG = "Сохранение изменений в базе данных Revit";

        public static string MODEL_CREATION_SAVE_DB_CHANGES_END_MSG = "Сохранение изменений в базе данных Revit завершено";

        public static string MODEL_CREATION_PREPARING_LEVELS_MSG = "Подготовка уровней";

        public static string MODEL_CREATION_PREPARING_GRIDS_MSG = "Подготовка сеток";

        public static string MODEL_CREATION_PREPARING_DOORS_MSG = "Подготовка дверей";

        public static string MODEL_CREATION_PREPARING_ROOMS_MSG = "Подготовка помещений";

        public static string MODEL_CREATION_PREPARING_STAIRS_MSG = "Подготовка лестниц";

        public static string MODEL_CREATION_PREPARING_COMPLETE_MSG = "Подготовка данных завершена";

        public static string MODEL_CREATION_PREPARING_INVALID_STAIR_MSG = "Объект лестница  не является экземпляром класса Autodesk.Revit.DB.Architecture.Stairs. Вероятно объект был создан в более ранних версиях Autodesk Revit. Пересоздание объекта может решить проблему.";

        public static string MODEL_CREATION_PREPARING_INVALID_ROOM_GEOMETRY_MSG = "Не удалось расчитать геометрию помещения";

        public static string MODEL_CREATION_PREPARING_INVALID_LEVELS_MSG = "Уровни расположены на одинаковой высоте";

        public static string MODEL_CREATION_ROOM_GEOMETRY_CREATION_FAILED_MSG = "Не удалось построить геометрию помещения";

        /// <summary>
        /// Names given to the model-creation transactions.
        /// </summary>
        public static string MODEL_CREATION_TRANSACTIONS_ANALYTICAL_VIEW_CREATION = "СИТИС:Пиротек - Создание аналитического вида";

        public static string MODEL_CREATION_TRANSACTIONS_ANALYTICAL_OBJECTS_CREATION = "СИТИС:Пиротек - Создание визуализаций аналитических объектов";

        public static string MODEL_CREATION_TRANSACTIONS_VIRTUAL_ANALYTICAL_OBJECTS_CREATION = "СИТИС:Пиротек - Создание виртуальных аналитических объектов";

        /// <summary>
        /// Display names for the kinds of analytical model objects.
        /// </summary>
        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_COMP = "Помещение";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_COMP_FLOOR = "Пол помещения";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_COMP_CEILING = "Потолок помещения";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_COMP_WALLS = "Стены помещения";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_PASS = "Проход";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_STAIRS = "Лестница";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_STAIRS_RUN = "Лестничный марш";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_STAIRS_LANDING = "Лестничная площадка";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_RAILING = "Ограждение";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_VENTV = "Вертикальное отверстие";

        public static string FLAT_TEXT_MODEL_OBJECT_TYPE_VENTH = "Горизонтальное отверстие";

        /// <summary>
        /// English error messages, each beginning with its own FTMV code.
        /// </summary>
        public static string MSG_FTMV100_MISSING_FLOAD_FILE = "FTMV100 Missing fire load types file";

        public static string MSG_FTMV101_MISSING_TSPAN_FILE = "FTMV101 Missing time periods file";

        public static string MSG_FTMV102_MISSING_GTEN_FILE = "FTMV102 Missing population groups file";

        public static string MSG_FTMV103_MISSING_FMOVE_FILE = "FTMV103 Missing movement function file";

        public static string MSG_FTMV104_MISSING_MOVCASE_FILE = "FTMV104 Missing movement scenario file";

        public static string MSG_FTMV105_MISSING_SPECIFIED_FIRE_LOAD_TYPE = "FTMV105 Missing specified fire load type";

        public static string MSG_FTMV106_MISSING_SPECIFIED_TIME_PERIOD = "FTMV106 Missing specified time period";

        public static string MSG_FTMV107_MISSING_SPECIFIED_POPULATION_GROUP_NUMBER = "FTMV107 Missing specified population group";

        public static string MSG_FTMV108_MISSING_SPECIFIED_MOVEMENT_SCENARIO = "FTMV108 Missing specified movement scenario";
    }
}
