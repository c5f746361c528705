using System;

using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    #region IxnotecModel

    public partial class IxnotecModel : IObjectBase
    {
        public override string AsString()
        {
            String ret = String.Empty;
            ret = ret + dwz.AsString();
            ret = ret + dwy.AsString();
            ret = ret + dxa.AsString();
            ret = ret + dxb.AsString();
            ret = ret + dxc.AsString();
            ret = ret + dxd.AsString();
            ret = ret + dxe.AsString();
            ret = ret + dxg.AsString();
            ret = ret + dxh.AsString();
            ret = ret + dxi.AsString();
            ret = ret + dxf.AsString();
            ret = ret + dxm.AsString();
            ret = ret + dxj.AsString();
            ret = ret + dxn.AsString();
            ret = ret + dxo.AsString();
            ret = ret + dxp.AsString();
            ret = ret + dxq.AsString();
            ret = ret + dxr.AsString();
            ret = ret + dxs.AsString();
            ret = ret + dxu.AsString();
            ret = ret + dxt.AsString();
            ret = ret + dxv.AsString();
            ret = ret + dxw.AsString();
            ret = ret + dxx.AsString();
            ret = ret + dxy.AsString();
            ret = ret + dxz.AsString();
            ret = ret + dya.AsString();
            ret = ret + dyb.AsString();
            ret = ret + dxl.AsString();
            ret = ret + dxk.AsString();
            ret = ret + dyc.AsString();
            ret = ret + dyd.AsString();
            ret = ret + dye.AsString();
            ret = ret + dyf.AsString();
            ret = ret + dyw.AsString();
            ret = ret + dyg.AsString();
            ret = ret + dyh.AsString();
            ret = ret + dyi.AsString();
            ret = ret + dyj.AsString();
            ret = ret + dyk.AsString();
            ret = ret + dyl.AsString();
            ret = ret + dyn.AsString();
            ret = ret + dym.AsString();
            ret = ret + dyv.AsString();
            ret = ret + dyo.AsString();
            ret = ret + dyp.AsString();
            ret = ret + dyr.AsString();
            ret = ret + dyq.AsString();
            ret = ret + dys.AsString();
            ret = ret + dyt.AsString();
            ret = ret + dyu.AsString();
            ret = ret + dyx.AsString();
            ret = ret + dyy.AsString();
            ret = ret + dyz.AsString();
            ret = ret + dza.AsString();
            ret = ret + dzb.AsString();
            ret = ret + dzc.AsString();
            ret = ret + dzd.AsString();
            ret = ret + dze.AsString();
            ret = ret + dzf.AsString();
            ret = ret + dzg.AsString();
            ret = ret + dzh.AsString();
            ret = ret + dzi.AsString();
            ret = ret + dzj.AsString();
            ret = ret + dzk.AsString();
            ret = ret + dzl.AsString();
            ret = ret + dzm.AsString();
            ret = ret + dzn.AsString();
            foreach (MFDataScheldue i in dzw)
            {
                ret = ret + i.AsString();
            }
            foreach (RPointScheldue i in dzu)
            {
                ret = ret + i.AsString();
            }
            foreach (FPointScheldue i in dzv)
            {
                ret = ret + i.AsString();
            }
            foreach (TimeScheldue i in dzx)
            {
                ret = ret + i.AsString();
            }
            foreach (TGraphScheldue i in eaf)
            {
                ret = ret + i.AsString();
            }
            foreach (FGraphScheldue i in eag)
            {
                ret = ret + i.AsString();
            }
            foreach (PathRegScheldue i in dzy)
            {
                ret = ret + i.AsString();
            }
            foreach (PLinkScheldue i in dzr)
            {
                ret = ret + i.AsString();
            }
            foreach (NLinkScheldue i in dzs)
            {
                ret = ret + i.AsString();
            }
            foreach (MValueScheldue i in dzt)
            {
                ret = ret + i.AsString();
            }
            foreach (OValueScheldue i in dzz)
            {
                ret = ret + i.AsString();
            }
            foreach (PValueScheldue i in eaa)
            {
                ret = ret + i.AsString();
            }
            foreach (SMeshScheldue i in eah)
            {
                ret = ret + i.AsString();
            }
            foreach (SValueScheldue i in eai)
            {
                ret = ret + i.AsString();
            }
            foreach (VTSetScheldue i in eab)
            {
                ret = ret + i.AsString();
            }
            foreach (OVSetScheldue i in eac)
            {
                ret = ret + i.AsString();
            }
            foreach (VNameScheldue i in ead)
            {
                ret = ret + i.AsString();
            }
            foreach (VGroupScheldue i in eae)
            {
                ret = ret + i.AsString();
            }
            foreach (AImgScheldue i in dzo)
            {
                ret = ret + i.AsString();
            }
            foreach (TemplateScheldue i in dzp)
            {
                ret = ret + i.AsString();
            }
            foreach (DocScheldue i in dzq)
            {
                ret = ret + i.AsString();
            }
            foreach (UndefinedScheldue i in eaj)
            {
                ret = ret + i.AsString();
            }
            GC.KeepAlive(this);
            return ret;
        }

        public virtual void WriteAsFolder(String folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            dwy.WriteAsFile(folderPath);
            dwz.WriteAsFile(folderPath);
            dxa.WriteAsFile(folderPath);
            dxb.WriteAsFile(folderPath);
            dxc.WriteAsFile(folderPath);
            dxd.WriteAsFile(folderPath);
            dxe.WriteAsFile(folderPath);
            dxg.WriteAsFile(folderPath);
            dxh.WriteAsFile(folderPath);
            dxi.WriteAsFile(folderPath);
            dxf.WriteAsFile(folderPath);
            dxm.WriteAsFile(folderPath);
            dxj.WriteAsFile(folderPath);
            dxn.WriteAsFile(folderPath);
            dxo.WriteAsFile(folderPath);
            dxp.WriteAsFile(folderPath);
            dxq.WriteAsFile(folderPath);
            dxr.WriteAsFile(folderPath);
            dxs.WriteAsFile(folderPath);
            dxu.WriteAsFile(folderPath);
            dxt.WriteAsFile(folderPath);
            dxv.WriteAsFile(folderPath);
            dxw.WriteAsFile(folderPath);
            dxx.WriteAsFile(folderPath);
            dxy.WriteAsFile(folderPath);
            dxz.WriteAsFile(folderPath);
            dya.WriteAsFile(folderPath);
            dyb.WriteAsFile(folderPath);
            dxl.WriteAsFile(folderPath);
            dxk.WriteAsFile(folderPath);
            dyc.WriteAsFile(folderPath);
            dyd.WriteAsFile(folderPath);
            dye.WriteAsFile(folderPath);
            dyf.WriteAsFile(folderPath);
            dyw.WriteAsFile(folderPath);
            dyg.WriteAsFile(folderPath);
            dyh.WriteAsFile(folderPath);
            dyi.WriteAsFile(folderPath);
            dyj.WriteAsFile(folderPath);
            dyk.WriteAsFile(folderPath);
            dyl.WriteAsFile(folderPath);
            dyn.WriteAsFile(folderPath);
            dym.WriteAsFile(folderPath);
            dyv.WriteAsFile(folderPath);
            dyo.WriteAsFile(folderPath);
            dyp.WriteAsFile(folderPath);
            dyr.WriteAsFile(folderPath);
            dyq.WriteAsFile(folderPath);
            dys.WriteAsFile(folderPath);
            dyt.WriteAsFile(folderPath);
            dyu.WriteAsFile(folderPath);
            dyx.WriteAsFile(folderPath);
            dyy.WriteAsFile(folderPath);
            dyz.WriteAsFile(folderPath);
            dza.WriteAsFile(folderPath);
            dzb.WriteAsFile(folderPath);
            dzc.WriteAsFile(folderPath);
            dzd.WriteAsFile(folderPath);
            dze.WriteAsFile(folderPath);
            dzf.WriteAsFile(folderPath);
            dzg.WriteAsFile(folderPath);
            dzh.WriteAsFile(folderPath);
            dzi.WriteAsFile(folderPath);
            dzj.WriteAsFile(folderPath);
            dzk.WriteAsFile(folderPath);
            dzl.WriteAsFile(folderPath);
            dzm.WriteAsFile(folderPath);
            dzn.WriteAsFile(folderPath);
            foreach (MFDataScheldue i in dzw)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (RPointScheldue i in dzu)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (FPointScheldue i in dzv)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (TimeScheldue i in dzx)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (TGraphScheldue i in eaf)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (FGraphScheldue i in eag)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (PathRegScheldue i in dzy)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (PLinkScheldue i in dzr)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (NLinkScheldue i in dzs)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (MValueScheldue i in dzt)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (OValueScheldue i in dzz)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (PValueScheldue i in eaa)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (SMeshScheldue i in eah)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (SValueScheldue i in eai)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (VTSetScheldue i in eab)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (OVSetScheldue i in eac)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (VNameScheldue i in ead)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (VGroupScheldue i in eae)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (AImgScheldue i in dzo)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (TemplateScheldue i in dzp)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (DocScheldue i in dzq)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (UndefinedScheldue i in eaj)
            {
                i.WriteAsFile(folderPath);
            }
            GC.KeepAlive(this);
        }
    }

    #endregion
}
