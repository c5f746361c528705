/*
 * Exposes each block of the model as a read-write property over its backing field. Single blocks
 * are typed as their block class, repeatable blocks as lists of blocks, and one property holds the
 * file path. Getters return the field itself and setters replace it without any check, so the
 * model's Add methods, which use the fields directly, work on whatever object was last assigned
 * here. Assigning a new block does not copy items over from the old one.
 */
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
	public partial class IxnotecModel : IObjectBase
	{
		public VentVScheldue VentsV
		{
			get
			{
				return this.ventsV_;
			}
			set
			{
				this.ventsV_ = value;
			}
		}

		public VentHScheldue VentsH
		{
			get
			{
				return this.ventsH_;
			}
			set
			{
				this.ventsH_ = value;
			}
		}

		/// <summary>
		/// AddVentType searches and extends this block. Once a different block is assigned, new
		/// vent type numbers start again from that block's Count + 1.
		/// </summary>
		public VentTypeScheldue VentTypes
		{
			get
			{
				return this.ventTypes_;
			}
			set
			{
				this.ventTypes_ = value;
			}
		}

		/// <summary>
		/// AddCompType and CreateCompType return numbers within this block. Those numbers are only
		/// meaningful with the block that was current when they were returned.
		/// </summary>
		public CompTypeScheldue CompTypes
		{
			get
			{
				return this.compTypes_;
			}
			set
			{
				this.compTypes_ = value;
			}
		}

		public CompScheldue Comps
		{
			get
			{
				return this.comps_;
			}
			set
			{
				this.comps_ = value;
			}
		}

		public GCompScheldue GComps
		{
			get
			{
				return this.gComps_;
			}
			set
			{
				this.gComps_ = value;
			}
		}

		public MCompScheldue MComps
		{
			get
			{
				return this.mComps_;
			}
			set
			{
				this.mComps_ = value;
			}
		}

		/// <summary>
		/// AddPassType writes here and reuses an existing number when its search finds a match.
		/// </summary>
		public PassTypeScheldue PassTypes
		{
			get
			{
				return this.passTypes_;
			}
			set
			{
				this.passTypes_ = value;
			}
		}

		public PassDataScheldue PassDatas
		{
			get
			{
				return this.passDatas_;
			}
			set
			{
				this.passDatas_ = value;
			}
		}

		public PassCaseScheldue PassCases
		{
			get
			{
				return this.passCases_;
			}
			set
			{
				this.passCases_ = value;
			}
		}

		/// <summary>
		/// GetPassNumByContour searches this block's items and returns a key from it, or 0 when
		/// nothing matches.
		/// </summary>
		public PassScheldue Passes
		{
			get
			{
				return this.passes_;
			}
			set
			{
				this.passes_ = value;
			}
		}

		/// <summary>
		/// AddWayout matches entries in this block by their Pass number alone.
		/// </summary>
		public WayoutScheldue Wayouts
		{
			get
			{
				return this.wayouts_;
			}
			set
			{
				this.wayouts_ = value;
			}
		}

		/// <summary>
		/// CreateCompType adds to this block as well as to OutlineTypes, WallTypes, VolumeTypes and
		/// CompTypes in one call, so all five blocks should be replaced together or not at all.
		/// </summary>
		public BorderTypeScheldue BorderTypes
		{
			get
			{
				return this.borderTypes_;
			}
			set
			{
				this.borderTypes_ = value;
			}
		}

		public OutlineTypeScheldue OutlineTypes
		{
			get
			{
				return this.outlineTypes_;
			}
			set
			{
				this.outlineTypes_ = value;
			}
		}

		public WallTypeScheldue WallTypes
		{
			get
			{
				return this.wallTypes_;
			}
			set
			{
				this.wallTypes_ = value;
			}
		}

		public VolumeTypeScheldue VolumeTypes
		{
			get
			{
				return this.volumeTypes_;
			}
			set
			{
				this.volumeTypes_ = value;
			}
		}

		/// <summary>
		/// AddLink never searches this block; every call appends a new link numbered Count + 1.
		/// </summary>
		public LinkScheldue Links
		{
			get
			{
				return this.links_;
			}
			set
			{
				this.links_ = value;
			}
		}

		/// <summary>
		/// Landing types from AddLandingStairType and run types from AddRunStairType share this one
		/// block and one sequence of numbers.
		/// </summary>
		public StairTypeScheldue StairTypes
		{
			get
			{
				return this.stairTypes_;
			}
			set
			{
				this.stairTypes_ = value;
			}
		}

		public StairScheldue Stairs
		{
			get
			{
				return this.stairs_;
			}
			set
			{
				this.stairs_ = value;
			}
		}

		public ObstTypeScheldue ObstTypes
		{
			get
			{
				return this.obstTypes_;
			}
			set
			{
				this.obstTypes_ = value;
			}
		}

		public RailingScheldue Railings
		{
			get
			{
				return this.railings_;
			}
			set
			{
				this.railings_ = value;
			}
		}

		public TenTypeScheldue TenTypes
		{
			get
			{
				return this.tenTypes_;
			}
			set
			{
				this.tenTypes_ = value;
			}
		}

		public TenantScheldue Tenants
		{
			get
			{
				return this.tenants_;
			}
			set
			{
				this.tenants_ = value;
			}
		}

		public ECaseScheldue ECase
		{
			get
			{
				return this.eCase_;
			}
			set
			{
				this.eCase_ = value;
			}
		}

		/// <summary>
		/// ParseObjectJobProperties makes this block the Parent of every Job it creates. It stores
		/// each Job under its number and replaces any Job already stored under that number.
		/// </summary>
		public JobScheldue PJob
		{
			get
			{
				return this.pJob_;
			}
			set
			{
				this.pJob_ = value;
			}
		}

		public MovCaseScheldue MovCases
		{
			get
			{
				return this.movCases_;
			}
			set
			{
				this.movCases_ = value;
			}
		}

		public ObstCaseScheldue ObstCases
		{
			get
			{
				return this.obstCases_;
			}
			set
			{
				this.obstCases_ = value;
			}
		}

		public ObstDataScheldue ObstDatas
		{
			get
			{
				return this.obstDatas_;
			}
			set
			{
				this.obstDatas_ = value;
			}
		}

		public OutCaseScheldue OutCases
		{
			get
			{
				return this.outCases_;
			}
			set
			{
				this.outCases_ = value;
			}
		}

		public RefScheldue References
		{
			get
			{
				return this.references_;
			}
			set
			{
				this.references_ = value;
			}
		}

		public DSpaceScheldue DSpace
		{
			get
			{
				return this.dSpace_;
			}
			set
			{
				this.dSpace_ = value;
			}
		}

		public DTimeScheldue DTime
		{
			get
			{
				return this.dTime_;
			}
			set
			{
				this.dTime_ = value;
			}
		}

		public DSolvScheldue DSolv
		{
			get
			{
				return this.dSolv_;
			}
			set
			{
				this.dSolv_ = value;
			}
		}

		/// <summary>
		/// AddPunkt deduplicates entries here with Equals rather than ==.
		/// </summary>
		public PunktScheldue Punkt
		{
			get
			{
				return this.punkt_;
			}
			set
			{
				this.punkt_ = value;
			}
		}

		public TSpanScheldue TSpan
		{
			get
			{
				return this.tSpan_;
			}
			set
			{
				this.tSpan_ = value;
			}
		}

		public BCaseScheldue BCase
		{
			get
			{
				return this.bCase_;
			}
			set
			{
				this.bCase_ = value;
			}
		}

		/// <summary>
		/// AddCompToLCase finds or creates entries here by their Type and also registers the
		/// combination number in LCase.
		/// </summary>
		public LCaseDataScheldue LCaseData
		{
			get
			{
				return this.lCaseData_;
			}
			set
			{
				this.lCaseData_ = value;
			}
		}

		/// <summary>
		/// AddLCase keys entries here by the combination number itself rather than by Count + 1.
		/// </summary>
		public LCaseScheldue LCase
		{
			get
			{
				return this.lCase_;
			}
			set
			{
				this.lCase_ = value;
			}
		}

		/// <summary>
		/// AddColor returns the number of an existing color when its search finds a match, so equal
		/// colors share one number.
		/// </summary>
		public ColorScheldue Colors
		{
			get
			{
				return this.colors_;
			}
			set
			{
				this.colors_ = value;
			}
		}

		/// <summary>
		/// AddStyle stores brush and pen pairs here with the same search-then-append steps as the
		/// other Add methods.
		/// </summary>
		public SViewScheldue SViews
		{
			get
			{
				return this.sViews_;
			}
			set
			{
				this.sViews_ = value;
			}
		}

		public MFCaseScheldue MFCases
		{
			get
			{
				return this.mFCases_;
			}
			set
			{
				this.mFCases_ = value;
			}
		}

		public TCaseScheldue TCases
		{
			get
			{
				return this.tCases_;
			}
			set
			{
				this.tCases_ = value;
			}
		}

		public SSimScheldue SSims
		{
			get
			{
				return this.sSims_;
			}
			set
			{
				this.sSims_ = value;
			}
		}

		public ProcScheldue SProc
		{
			get
			{
				return this.sProc_;
			}
			set
			{
				this.sProc_ = value;
			}
		}

		public ProgScheldue SProg
		{
			get
			{
				return this.sProg_;
			}
			set
			{
				this.sProg_ = value;
			}
		}

		/// <summary>
		/// AddBurnToFireCase only updates entries that already exist here; it never creates one.
		/// </summary>
		public FireCaseScheldue FireCase
		{
			get
			{
				return this.fireCase_;
			}
			set
			{
				this.fireCase_ = value;
			}
		}

		public RecapScheldue Recaps
		{
			get
			{
				return this.recaps_;
			}
			set
			{
				this.recaps_ = value;
			}
		}

		/// <summary>
		/// AImageSet, DImageSet, RImageSet and JImageSet share one block type. AddImage picks its
		/// target through GetImageSetByDataType, not through these properties.
		/// </summary>
		public ImgSetScheldue AImageSet
		{
			get
			{
				return this.aImageSet_;
			}
			set
			{
				this.aImageSet_ = value;
			}
		}

		public ImgSetScheldue DImageSet
		{
			get
			{
				return this.dImageSet_;
			}
			set
			{
				this.dImageSet_ = value;
			}
		}

		public ImgSetScheldue RImageSet
		{
			get
			{
				return this.rImageSet_;
			}
			set
			{
				this.rImageSet_ = value;
			}
		}

		public ImgSetScheldue JImageSet
		{
			get
			{
				return this.jImageSet_;
			}
			set
			{
				this.jImageSet_ = value;
			}
		}

		public TMacroScheldue Macro
		{
			get
			{
				return this.macro_;
			}
			set
			{
				this.macro_ = value;
			}
		}

		public TagScheldue Tags
		{
			get
			{
				return this.tags_;
			}
			set
			{
				this.tags_ = value;
			}
		}

		public ReportScheldue Reports
		{
			get
			{
				return this.reports_;
			}
			set
			{
				this.reports_ = value;
			}
		}

		public DocSetScheldue DocSet
		{
			get
			{
				return this.docSet_;
			}
			set
			{
				this.docSet_ = value;
			}
		}

		public VCamScheldue VCams
		{
			get
			{
				return this.vCams_;
			}
			set
			{
				this.vCams_ = value;
			}
		}

		public VDataScheldue VDatas
		{
			get
			{
				return this.vDatas_;
			}
			set
			{
				this.vDatas_ = value;
			}
		}

		public VShotScheldue VShots
		{
			get
			{
				return this.vShots_;
			}
			set
			{
				this.vShots_ = value;
			}
		}

		public TNettoScheldue TNetto
		{
			get
			{
				return this.tNetto_;
			}
			set
			{
				this.tNetto_ = value;
			}
		}

		public GroupTypeScheldue GroupTypes
		{
			get
			{
				return this.groupTypes_;
			}
			set
			{
				this.groupTypes_ = value;
			}
		}

		public GroupScheldue Groups
		{
			get
			{
				return this.groups_;
			}
			set
			{
				this.groups_ = value;
			}
		}

		public OClassScheldue OClasses
		{
			get
			{
				return this.oClasses_;
			}
			set
			{
				this.oClasses_ = value;
			}
		}

		public LayoutScheldue Layout
		{
			get
			{
				return this.layout_;
			}
			set
			{
				this.layout_ = value;
			}
		}

		public TitulScheldue Titul
		{
			get
			{
				return this.titul_;
			}
			set
			{
				this.titul_ = value;
			}
		}

		/// <summary>
		/// AddImage appends one entry per successful call, overwrites included, so list order is
		/// call order and several entries can share a Number.
		/// </summary>
		public List<AImgScheldue> AImages
		{
			get
			{
				return this.aImages_;
			}
			set
			{
				this.aImages_ = value;
			}
		}

		public List<TemplateScheldue> Templates
		{
			get
			{
				return this.templates_;
			}
			set
			{
				this.templates_ = value;
			}
		}

		public List<DocScheldue> Docs
		{
			get
			{
				return this.docs_;
			}
			set
			{
				this.docs_ = value;
			}
		}

		public List<PLinkScheldue> PLinks
		{
			get
			{
				return this.pLinks_;
			}
			set
			{
				this.pLinks_ = value;
			}
		}

		public List<NLinkScheldue> NLinks
		{
			get
			{
				return this.nLinks_;
			}
			set
			{
				this.nLinks_ = value;
			}
		}

		public List<MValueScheldue> MValues
		{
			get
			{
				return this.mValues_;
			}
			set
			{
				this.mValues_ = value;
			}
		}

		public List<RPointScheldue> RPoints
		{
			get
			{
				return this.rPoints_;
			}
			set
			{
				this.rPoints_ = value;
			}
		}

		public List<FPointScheldue> FPoints
		{
			get
			{
				return this.fPoints_;
			}
			set
			{
				this.fPoints_ = value;
			}
		}

		public List<MFDataScheldue> MFDatas
		{
			get
			{
				return this.mFDatas_;
			}
			set
			{
				this.mFDatas_ = value;
			}
		}

		public List<TimeScheldue> Times
		{
			get
			{
				return this.times_;
			}
			set
			{
				this.times_ = value;
			}
		}

		public List<PathRegScheldue> PathRegs
		{
			get
			{
				return this.pathRegs_;
			}
			set
			{
				this.pathRegs_ = value;
			}
		}

		public List<OValueScheldue> OValues
		{
			get
			{
				return this.oValues_;
			}
			set
			{
				this.oValues_ = value;
			}
		}

		public List<PValueScheldue> PValues
		{
			get
			{
				return this.pValues_;
			}
			set
			{
				this.pValues_ = value;
			}
		}

		public List<VTSetScheldue> VTSets
		{
			get
			{
				return this.vTSets_;
			}
			set
			{
				this.vTSets_ = value;
			}
		}

		public List<OVSetScheldue> OVSets
		{
			get
			{
				return this.oVSets_;
			}
			set
			{
				this.oVSets_ = value;
			}
		}

		public List<VNameScheldue> VNames
		{
			get
			{
				return this.vNames_;
			}
			set
			{
				this.vNames_ = value;
			}
		}

		public List<VGroupScheldue> VGroups
		{
			get
			{
				return this.vGroups_;
			}
			set
			{
				this.vGroups_ = value;
			}
		}

		public List<TGraphScheldue> TGraphs
		{
			get
			{
				return this.tGraphs_;
			}
			set
			{
				this.tGraphs_ = value;
			}
		}

		public List<FGraphScheldue> FGraphs
		{
			get
			{
				return this.fGraphs_;
			}
			set
			{
				this.fGraphs_ = value;
			}
		}

		public List<SMeshScheldue> SMeshs
		{
			get
			{
				return this.sMeshs_;
			}
			set
			{
				this.sMeshs_ = value;
			}
		}

		public List<SValueScheldue> SValues
		{
			get
			{
				return this.sValues_;
			}
			set
			{
				this.sValues_ = value;
			}
		}

		public List<UndefinedScheldue> UndefinedScheldues
		{
			get
			{
				return this.undefinedScheldues_;
			}
			set
			{
				this.undefinedScheldues_ = value;
			}
		}

		/// <summary>
		/// A plain path string; nothing in these accessors reads or checks it.
		/// </summary>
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
