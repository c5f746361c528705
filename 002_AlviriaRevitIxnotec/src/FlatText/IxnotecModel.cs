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
using Alviria.Revit.Ixnotec.Utils;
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
        protected FireAnalyticalModel parentModel_ = null;
        protected Dictionary<Tuple<int, int>, List<int>> tenantsMap_ = new Dictionary<Tuple<int, int>, List<int>>();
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

            Info = Info.Create();

            Datatype = Datatype.Create();
            
            Points = PointsScheldue.Create(this);
            LevAxis = LevAxeScheldue.Create(this);

            VentVZones = VentVScheldue.Create(this);
            VentHZones = VentHScheldue.Create(this);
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

            TenantTypes = TenTypeScheldue.Create(this);

            Tenants = TenantScheldue.Create(this);

            ExpCases = ECaseScheldue.Create(this);

            MovCases = MovCaseScheldue.Create(this);

            Jobs = JobScheldue.Create(this);

            PassCases = PassCaseScheldue.Create(this);

            PassData = PassDataScheldue.Create(this);

            ObstCases = ObstCaseScheldue.Create(this);

            ObstData = ObstDataScheldue.Create(this);
            
            OutputCases = OutCaseScheldue.Create(this);

            References = RefScheldue.Create(this);
            
            DSpaces = DSpaceScheldue.Create(this);

            DTimes = DTimeScheldue.Create(this);

            DSolvents = DSolvScheldue.Create(this);

            Punkts = PunktScheldue.Create(this);

            TSpans = TSpanScheldue.Create(this);

            BCases = BCaseScheldue.Create(this);

            LCases = LCaseScheldue.Create(this);

            LCaseDatas = LCaseDataScheldue.Create(this);

            Colors = ColorScheldue.Create(this);

            Views = SViewScheldue.Create(this);

            MFCases = MFCaseScheldue.Create(this);

            TCases = TCaseScheldue.Create(this);

            Sims = SSimScheldue.Create(this);

            Procs = ProcScheldue.Create(this);

            Progs = ProgScheldue.Create(this);

            FCases = FireCaseScheldue.Create(this);

            Recaps = RecapScheldue.Create(this);
            
            ImgSet = ImgSetScheldue.Create(this);
            ImgSet1 = ImgSetScheldue.Create(1, this);
            ImgSet2 = ImgSetScheldue.Create(2, this);
            ImgSet3 = ImgSetScheldue.Create(3, this);

            TMacros = TMacroScheldue.Create(this);

            Tags = TagScheldue.Create(this);

            Reports = ReportScheldue.Create(this);

            DocSet = DocSetScheldue.Create(this);

            VCams = VCamScheldue.Create(this);

            VDatas = VDataScheldue.Create(this);

            VShots = VShotScheldue.Create(this);

            TNettos = TNettoScheldue.Create(this);

            Groups = GroupScheldue.Create(this);

            GroupTypes = GroupTypeScheldue.Create(this);

            OClasses = OClassScheldue.Create(this);

            Layouts = LayoutScheldue.Create(this);

            Tituls = TitulScheldue.Create(this);

            //*************************************************
            // Потоковые массивы
            //*************************************************

            PassDatas = new List<MFDataScheldue>();

            MPoints = new List<RPointScheldue>();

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

            Images = new List<AImgScheldue>();

            SMeshs = new List<SMeshScheldue>();

            Templates = new List<TemplateScheldue>();

            Documents = new List<DocScheldue>();

            SValues = new List<SValueScheldue>();

            UndefList = new List<UndefinedScheldue>();
        }

        //*************************************************

        public static IxnotecModel Create(FireAnalyticalModel model)
        {
            var rval = new IxnotecModel();
            rval.parentModel_ = model;
            rval.Parent = model;
            return rval;
        }

        //*************************************************

        public static IxnotecModel Create()
        {
            return new IxnotecModel();
        }

        //*************************************************

        public virtual bool LoadStaticData(String filepath)
        {
            if (!File.Exists(filepath))
            {
                return false;
            }
            UndefList.Clear();
            var fs = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var reader = new StreamReader(new BufferedStream(new BufferedStream(fs)));
            var exlist = MainCfg.Instance.ExcludedTypeData.GetExcludingNames();
            foreach (var pair in ExtractDataBlocks(reader))
            {
                if (!exlist.Contains(pair.Key.ToLower()))// Пропуск исключаемых блоков данных
                {
                    var item = UndefinedScheldue.Create(pair.Key, this);
                    if (item.Parse(pair.Value))
                    {
                        UndefList.Add(item);
                    }
                }
            }
            return true;
        }

        //*************************************************

        public virtual void Normalize()
        {
            NormalizePassGeometry();
            NormalizeVentGeometry();
        }

        //*************************************************

        public virtual void UpdateComments()
        {
            if (parentModel_ != null)
            {
                foreach (var item in Comps.Items)
                {
                    var link = GetLink(item.Value);
                    if (link != null)
                    {
                        var mitem = GComps.Items[item.Key];
                        foreach (var modelItem in parentModel_.GetElements())
                        {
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
                foreach (var item in cpassMap_)
                {
                    pditem = PassDataItem.Create();
                    pditem.Parent = PassData;
                    pditem.OpenCoef = 0;
                    pditem.PassCases.Add(item.Key);
                    pditem.Passes = item.Value;
                    pditem.Number = PassData.Items.Count + 1;
                    PassData.Items.Add(pditem.Number, pditem);

                    psitem = PassCaseItem.Create();
                    psitem.Parent = PassCases;
                    psitem.Number = item.Key;
                    if (!PassCases.Items.ContainsKey(psitem.Number))
                    {
                        PassCases.Items.Add(psitem.Number, psitem);
                    }
                }

                foreach (var item in VentVZones.Items)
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

                foreach (var item in VentHZones.Items)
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
                ParseModelProperties();
            }
        }

        //*************************************************

        public virtual bool Initialize(FireAnalyticalModel model, bool normalize)
        {
            if (model != null && model.Representation != null && model.Representation.IsValidObject)
            {
                Parent = model;
                parentModel_ = model;
                ParseModelProperties();
                CreateLevAxis();
                CreateElements();
                if (normalize)
                {
                    Normalize();
                }
                return true;
            }
            return false;
        }

        //*************************************************
    }
}
