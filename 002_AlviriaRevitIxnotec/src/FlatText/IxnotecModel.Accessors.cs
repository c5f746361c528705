using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
	public partial class IxnotecModel : IObjectBase
	{
		public VentVScheldue VentsV
		{
			get
			{
				return this.dxc;
			}
			set
			{
				this.dxc = value;
			}
		}

		public VentHScheldue VentsH
		{
			get
			{
				return this.dxd;
			}
			set
			{
				this.dxd = value;
			}
		}

		public VentTypeScheldue VentTypes
		{
			get
			{
				return this.dxe;
			}
			set
			{
				this.dxe = value;
			}
		}

		public CompTypeScheldue CompTypes
		{
			get
			{
				return this.dxf;
			}
			set
			{
				this.dxf = value;
			}
		}

		public CompScheldue Comps
		{
			get
			{
				return this.dxg;
			}
			set
			{
				this.dxg = value;
			}
		}

		public GCompScheldue GComps
		{
			get
			{
				return this.dxh;
			}
			set
			{
				this.dxh = value;
			}
		}

		public MCompScheldue MComps
		{
			get
			{
				return this.dxi;
			}
			set
			{
				this.dxi = value;
			}
		}

		public PassTypeScheldue PassTypes
		{
			get
			{
				return this.dxj;
			}
			set
			{
				this.dxj = value;
			}
		}

		public PassDataScheldue PassDatas
		{
			get
			{
				return this.dxk;
			}
			set
			{
				this.dxk = value;
			}
		}

		public PassCaseScheldue PassCases
		{
			get
			{
				return this.dxl;
			}
			set
			{
				this.dxl = value;
			}
		}

		public PassScheldue Passes
		{
			get
			{
				return this.dxm;
			}
			set
			{
				this.dxm = value;
			}
		}

		public WayoutScheldue Wayouts
		{
			get
			{
				return this.dxn;
			}
			set
			{
				this.dxn = value;
			}
		}

		public BorderTypeScheldue BorderTypes
		{
			get
			{
				return this.dxo;
			}
			set
			{
				this.dxo = value;
			}
		}

		public OutlineTypeScheldue OutlineTypes
		{
			get
			{
				return this.dxp;
			}
			set
			{
				this.dxp = value;
			}
		}

		public WallTypeScheldue WallTypes
		{
			get
			{
				return this.dxq;
			}
			set
			{
				this.dxq = value;
			}
		}

		public VolumeTypeScheldue VolumeTypes
		{
			get
			{
				return this.dxr;
			}
			set
			{
				this.dxr = value;
			}
		}

		public LinkScheldue Links
		{
			get
			{
				return this.dxs;
			}
			set
			{
				this.dxs = value;
			}
		}

		public StairTypeScheldue StairTypes
		{
			get
			{
				return this.dxt;
			}
			set
			{
				this.dxt = value;
			}
		}

		public StairScheldue Stairs
		{
			get
			{
				return this.dxu;
			}
			set
			{
				this.dxu = value;
			}
		}

		public ObstTypeScheldue ObstTypes
		{
			get
			{
				return this.dxv;
			}
			set
			{
				this.dxv = value;
			}
		}

		public RailingScheldue Railings
		{
			get
			{
				return this.dxw;
			}
			set
			{
				this.dxw = value;
			}
		}

		public TenTypeScheldue TenTypes
		{
			get
			{
				return this.dxx;
			}
			set
			{
				this.dxx = value;
			}
		}

		public TenantScheldue Tenants
		{
			get
			{
				return this.dxy;
			}
			set
			{
				this.dxy = value;
			}
		}

		public ECaseScheldue ECase
		{
			get
			{
				return this.dxz;
			}
			set
			{
				this.dxz = value;
			}
		}

		public JobScheldue PJob
		{
			get
			{
				return this.dya;
			}
			set
			{
				this.dya = value;
			}
		}

		public MovCaseScheldue MovCases
		{
			get
			{
				return this.dyb;
			}
			set
			{
				this.dyb = value;
			}
		}

		public ObstCaseScheldue ObstCases
		{
			get
			{
				return this.dyc;
			}
			set
			{
				this.dyc = value;
			}
		}

		public ObstDataScheldue ObstDatas
		{
			get
			{
				return this.dyd;
			}
			set
			{
				this.dyd = value;
			}
		}

		public OutCaseScheldue OutCases
		{
			get
			{
				return this.dye;
			}
			set
			{
				this.dye = value;
			}
		}

		public RefScheldue References
		{
			get
			{
				return this.dyf;
			}
			set
			{
				this.dyf = value;
			}
		}

		public DSpaceScheldue DSpace
		{
			get
			{
				return this.dyg;
			}
			set
			{
				this.dyg = value;
			}
		}

		public DTimeScheldue DTime
		{
			get
			{
				return this.dyh;
			}
			set
			{
				this.dyh = value;
			}
		}

		public DSolvScheldue DSolv
		{
			get
			{
				return this.dyi;
			}
			set
			{
				this.dyi = value;
			}
		}

		public PunktScheldue Punkt
		{
			get
			{
				return this.dyj;
			}
			set
			{
				this.dyj = value;
			}
		}

		public TSpanScheldue TSpan
		{
			get
			{
				return this.dyk;
			}
			set
			{
				this.dyk = value;
			}
		}

		public BCaseScheldue BCase
		{
			get
			{
				return this.dyl;
			}
			set
			{
				this.dyl = value;
			}
		}

		public LCaseDataScheldue LCaseData
		{
			get
			{
				return this.dym;
			}
			set
			{
				this.dym = value;
			}
		}

		public LCaseScheldue LCase
		{
			get
			{
				return this.dyn;
			}
			set
			{
				this.dyn = value;
			}
		}

		public ColorScheldue Colors
		{
			get
			{
				return this.dyo;
			}
			set
			{
				this.dyo = value;
			}
		}

		public SViewScheldue SViews
		{
			get
			{
				return this.dyp;
			}
			set
			{
				this.dyp = value;
			}
		}

		public MFCaseScheldue MFCases
		{
			get
			{
				return this.dyq;
			}
			set
			{
				this.dyq = value;
			}
		}

		public TCaseScheldue TCases
		{
			get
			{
				return this.dyr;
			}
			set
			{
				this.dyr = value;
			}
		}

		public SSimScheldue SSims
		{
			get
			{
				return this.dys;
			}
			set
			{
				this.dys = value;
			}
		}

		public ProcScheldue SProc
		{
			get
			{
				return this.dyt;
			}
			set
			{
				this.dyt = value;
			}
		}

		public ProgScheldue SProg
		{
			get
			{
				return this.dyu;
			}
			set
			{
				this.dyu = value;
			}
		}

		public FireCaseScheldue FireCase
		{
			get
			{
				return this.dyv;
			}
			set
			{
				this.dyv = value;
			}
		}

		public RecapScheldue Recaps
		{
			get
			{
				return this.dyw;
			}
			set
			{
				this.dyw = value;
			}
		}

		public ImgSetScheldue AImageSet
		{
			get
			{
				return this.dyx;
			}
			set
			{
				this.dyx = value;
			}
		}

		public ImgSetScheldue DImageSet
		{
			get
			{
				return this.dyy;
			}
			set
			{
				this.dyy = value;
			}
		}

		public ImgSetScheldue RImageSet
		{
			get
			{
				return this.dyz;
			}
			set
			{
				this.dyz = value;
			}
		}

		public ImgSetScheldue JImageSet
		{
			get
			{
				return this.dza;
			}
			set
			{
				this.dza = value;
			}
		}

		public TMacroScheldue Macro
		{
			get
			{
				return this.dzb;
			}
			set
			{
				this.dzb = value;
			}
		}

		public TagScheldue Tags
		{
			get
			{
				return this.dzc;
			}
			set
			{
				this.dzc = value;
			}
		}

		public ReportScheldue Reports
		{
			get
			{
				return this.dzd;
			}
			set
			{
				this.dzd = value;
			}
		}

		public DocSetScheldue DocSet
		{
			get
			{
				return this.dze;
			}
			set
			{
				this.dze = value;
			}
		}

		public VCamScheldue VCams
		{
			get
			{
				return this.dzf;
			}
			set
			{
				this.dzf = value;
			}
		}

		public VDataScheldue VDatas
		{
			get
			{
				return this.dzg;
			}
			set
			{
				this.dzg = value;
			}
		}

		public VShotScheldue VShots
		{
			get
			{
				return this.dzh;
			}
			set
			{
				this.dzh = value;
			}
		}

		public TNettoScheldue TNetto
		{
			get
			{
				return this.dzi;
			}
			set
			{
				this.dzi = value;
			}
		}

		public GroupTypeScheldue GroupTypes
		{
			get
			{
				return this.dzj;
			}
			set
			{
				this.dzj = value;
			}
		}

		public GroupScheldue Groups
		{
			get
			{
				return this.dzk;
			}
			set
			{
				this.dzk = value;
			}
		}

		public OClassScheldue OClasses
		{
			get
			{
				return this.dzl;
			}
			set
			{
				this.dzl = value;
			}
		}

		public LayoutScheldue Layout
		{
			get
			{
				return this.dzm;
			}
			set
			{
				this.dzm = value;
			}
		}

		public TitulScheldue Titul
		{
			get
			{
				return this.dzn;
			}
			set
			{
				this.dzn = value;
			}
		}

		public List<AImgScheldue> AImages
		{
			get
			{
				return this.dzo;
			}
			set
			{
				this.dzo = value;
			}
		}

		public List<TemplateScheldue> Templates
		{
			get
			{
				return this.dzp;
			}
			set
			{
				this.dzp = value;
			}
		}

		public List<DocScheldue> Docs
		{
			get
			{
				return this.dzq;
			}
			set
			{
				this.dzq = value;
			}
		}

		public List<PLinkScheldue> PLinks
		{
			get
			{
				return this.dzr;
			}
			set
			{
				this.dzr = value;
			}
		}

		public List<NLinkScheldue> NLinks
		{
			get
			{
				return this.dzs;
			}
			set
			{
				this.dzs = value;
			}
		}

		public List<MValueScheldue> MValues
		{
			get
			{
				return this.dzt;
			}
			set
			{
				this.dzt = value;
			}
		}

		public List<RPointScheldue> RPoints
		{
			get
			{
				return this.dzu;
			}
			set
			{
				this.dzu = value;
			}
		}

		public List<FPointScheldue> FPoints
		{
			get
			{
				return this.dzv;
			}
			set
			{
				this.dzv = value;
			}
		}

		public List<MFDataScheldue> MFDatas
		{
			get
			{
				return this.dzw;
			}
			set
			{
				this.dzw = value;
			}
		}

		public List<TimeScheldue> Times
		{
			get
			{
				return this.dzx;
			}
			set
			{
				this.dzx = value;
			}
		}

		public List<PathRegScheldue> PathRegs
		{
			get
			{
				return this.dzy;
			}
			set
			{
				this.dzy = value;
			}
		}

		public List<OValueScheldue> OValues
		{
			get
			{
				return this.dzz;
			}
			set
			{
				this.dzz = value;
			}
		}

		public List<PValueScheldue> PValues
		{
			get
			{
				return this.eaa;
			}
			set
			{
				this.eaa = value;
			}
		}

		public List<VTSetScheldue> VTSets
		{
			get
			{
				return this.eab;
			}
			set
			{
				this.eab = value;
			}
		}

		public List<OVSetScheldue> OVSets
		{
			get
			{
				return this.eac;
			}
			set
			{
				this.eac = value;
			}
		}

		public List<VNameScheldue> VNames
		{
			get
			{
				return this.ead;
			}
			set
			{
				this.ead = value;
			}
		}

		public List<VGroupScheldue> VGroups
		{
			get
			{
				return this.eae;
			}
			set
			{
				this.eae = value;
			}
		}

		public List<TGraphScheldue> TGraphs
		{
			get
			{
				return this.eaf;
			}
			set
			{
				this.eaf = value;
			}
		}

		public List<FGraphScheldue> FGraphs
		{
			get
			{
				return this.eag;
			}
			set
			{
				this.eag = value;
			}
		}

		public List<SMeshScheldue> SMeshs
		{
			get
			{
				return this.eah;
			}
			set
			{
				this.eah = value;
			}
		}

		public List<SValueScheldue> SValues
		{
			get
			{
				return this.eai;
			}
			set
			{
				this.eai = value;
			}
		}

		public List<UndefinedScheldue> UndefinedScheldues
		{
			get
			{
				return this.eaj;
			}
			set
			{
				this.eaj = value;
			}
		}

		public string Filepath
		{
			get
			{
				return this.filepath_;
			}
			set
			{
				this.filepath_ = value;
			}
		}
	}
}
