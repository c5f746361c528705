/*
 * Serialises an IxnotecModel in two ways: as one string, by joining the text of every member
 * section, and as a folder on disk, by handing each section the same folder path to write itself
 * into. Both methods first visit the single-section fields in a fixed sequence, then the list-held
 * schedules list by list, each list in its own enumeration order. The two methods read the same
 * fields but share no other state, so they can be called in any order. Neither method adds
 * delimiters, headers or error handling of its own; all content and formatting come from the
 * members' AsString and WriteAsFile.
 */
using System;

using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    #region IxnotecModel

    public partial class IxnotecModel : IObjectBase
    {
        /// <summary>
        /// Builds the result by appending each member's AsString output with nothing in between, so
        /// any separators or section headers must come from the members themselves. For example, if
        /// datatype_ yields "A" and info_ yields "B", ret holds "AB" after the first two appends.
        /// The order of the appends is the order of the sections in the output, so moving a line
        /// changes the text produced.
        /// </summary>
        public override string AsString()
        {
            String ret = String.Empty;
            // Each single-section field is dereferenced directly, so it must be non-null here; a
            // null field throws NullReferenceException and no string is returned.
            ret = ret + datatype_.AsString();
            ret = ret + info_.AsString();
            ret = ret + points_.AsString();
            ret = ret + levAxis_.AsString();
            ret = ret + ventsV_.AsString();
            ret = ret + ventsH_.AsString();
            ret = ret + ventTypes_.AsString();
            ret = ret + comps_.AsString();
            ret = ret + gComps_.AsString();
            ret = ret + mComps_.AsString();
            ret = ret + compTypes_.AsString();
            ret = ret + passes_.AsString();
            ret = ret + passTypes_.AsString();
            ret = ret + wayouts_.AsString();
            ret = ret + borderTypes_.AsString();
            ret = ret + outlineTypes_.AsString();
            ret = ret + wallTypes_.AsString();
            ret = ret + volumeTypes_.AsString();
            ret = ret + links_.AsString();
            ret = ret + stairs_.AsString();
            ret = ret + stairTypes_.AsString();
            ret = ret + obstTypes_.AsString();
            ret = ret + railings_.AsString();
            ret = ret + tenTypes_.AsString();
            ret = ret + tenants_.AsString();
            ret = ret + eCase_.AsString();
            ret = ret + pJob_.AsString();
            ret = ret + movCases_.AsString();
            ret = ret + passCases_.AsString();
            ret = ret + passDatas_.AsString();
            ret = ret + obstCases_.AsString();
            ret = ret + obstDatas_.AsString();
            ret = ret + outCases_.AsString();
            ret = ret + references_.AsString();
            ret = ret + recaps_.AsString();
            ret = ret + dSpace_.AsString();
            ret = ret + dTime_.AsString();
            ret = ret + dSolv_.AsString();
            ret = ret + punkt_.AsString();
            ret = ret + tSpan_.AsString();
            ret = ret + bCase_.AsString();
            ret = ret + lCase_.AsString();
            ret = ret + lCaseData_.AsString();
            ret = ret + fireCase_.AsString();
            ret = ret + colors_.AsString();
            ret = ret + sViews_.AsString();
            ret = ret + tCases_.AsString();
            ret = ret + mFCases_.AsString();
            ret = ret + sSims_.AsString();
            ret = ret + sProc_.AsString();
            ret = ret + sProg_.AsString();
            ret = ret + aImageSet_.AsString();
            ret = ret + dImageSet_.AsString();
            ret = ret + rImageSet_.AsString();
            ret = ret + jImageSet_.AsString();
            ret = ret + macro_.AsString();
            ret = ret + tags_.AsString();
            ret = ret + reports_.AsString();
            ret = ret + docSet_.AsString();
            ret = ret + vCams_.AsString();
            ret = ret + vDatas_.AsString();
            ret = ret + vShots_.AsString();
            ret = ret + tNetto_.AsString();
            ret = ret + groupTypes_.AsString();
            ret = ret + groups_.AsString();
            ret = ret + oClasses_.AsString();
            ret = ret + layout_.AsString();
            ret = ret + titul_.AsString();
            // The schedule lists come after all single sections. An empty list adds nothing. A
            // list with two entries adds both texts in enumeration order, after titul_'s text and
            // before any rPoints_ entries. A null list throws when its foreach starts.
            foreach (MFDataScheldue i in mFDatas_)
            {
                ret = ret + i.AsString();
            }
            foreach (RPointScheldue i in rPoints_)
            {
                ret = ret + i.AsString();
            }
            foreach (FPointScheldue i in fPoints_)
            {
                ret = ret + i.AsString();
            }
            foreach (TimeScheldue i in times_)
            {
                ret = ret + i.AsString();
            }
            foreach (TGraphScheldue i in tGraphs_)
            {
                ret = ret + i.AsString();
            }
            foreach (FGraphScheldue i in fGraphs_)
            {
                ret = ret + i.AsString();
            }
            foreach (PathRegScheldue i in pathRegs_)
            {
                ret = ret + i.AsString();
            }
            foreach (PLinkScheldue i in pLinks_)
            {
                ret = ret + i.AsString();
            }
            foreach (NLinkScheldue i in nLinks_)
            {
                ret = ret + i.AsString();
            }
            foreach (MValueScheldue i in mValues_)
            {
                ret = ret + i.AsString();
            }
            foreach (OValueScheldue i in oValues_)
            {
                ret = ret + i.AsString();
            }
            foreach (PValueScheldue i in pValues_)
            {
                ret = ret + i.AsString();
            }
            foreach (SMeshScheldue i in sMeshs_)
            {
                ret = ret + i.AsString();
            }
            foreach (SValueScheldue i in sValues_)
            {
                ret = ret + i.AsString();
            }
            foreach (VTSetScheldue i in vTSets_)
            {
                ret = ret + i.AsString();
            }
            foreach (OVSetScheldue i in oVSets_)
            {
                ret = ret + i.AsString();
            }
            foreach (VNameScheldue i in vNames_)
            {
                ret = ret + i.AsString();
            }
            foreach (VGroupScheldue i in vGroups_)
            {
                ret = ret + i.AsString();
            }
            foreach (AImgScheldue i in aImages_)
            {
                ret = ret + i.AsString();
            }
            foreach (TemplateScheldue i in templates_)
            {
                ret = ret + i.AsString();
            }
            foreach (DocScheldue i in docs_)
            {
                ret = ret + i.AsString();
            }
            // undefinedScheldues_ is appended last, so any of its entries always close the string.
            foreach (UndefinedScheldue i in undefinedScheldues_)
            {
                ret = ret + i.AsString();
            }
            // Keeps this instance reachable for the garbage collector until this point, so it
            // cannot be treated as unreachable while the member calls above are still running.
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Writes the model into folderPath by passing the same path to every section and schedule
        /// through WriteAsFile; what each one writes, and under which names, is decided by those
        /// methods. The calls run one after another with no try/catch. An exception from any write
        /// therefore stops all later writes and leaves whatever the earlier calls produced in the
        /// folder.
        /// </summary>
        public virtual void WriteAsFolder(String folderPath)
        {
            // Directory.CreateDirectory also creates any missing parent folders, so a nested path
            // that does not exist yet is built in full before the first write. A null folderPath
            // makes Directory.Exists return false, and CreateDirectory then throws
            // ArgumentNullException before anything is written.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // The sequence matches AsString except that info_ is written before datatype_ here,
            // while AsString emits datatype_ first. As in AsString, every single-section field
            // must be non-null, or the call throws NullReferenceException and stops the remaining
            // writes.
            info_.WriteAsFile(folderPath);
            datatype_.WriteAsFile(folderPath);
            points_.WriteAsFile(folderPath);
            levAxis_.WriteAsFile(folderPath);
            ventsV_.WriteAsFile(folderPath);
            ventsH_.WriteAsFile(folderPath);
            ventTypes_.WriteAsFile(folderPath);
            comps_.WriteAsFile(folderPath);
            gComps_.WriteAsFile(folderPath);
            mComps_.WriteAsFile(folderPath);
            compTypes_.WriteAsFile(folderPath);
            passes_.WriteAsFile(folderPath);
            passTypes_.WriteAsFile(folderPath);
            wayouts_.WriteAsFile(folderPath);
            borderTypes_.WriteAsFile(folderPath);
            outlineTypes_.WriteAsFile(folderPath);
            wallTypes_.WriteAsFile(folderPath);
            volumeTypes_.WriteAsFile(folderPath);
            links_.WriteAsFile(folderPath);
            stairs_.WriteAsFile(folderPath);
            stairTypes_.WriteAsFile(folderPath);
            obstTypes_.WriteAsFile(folderPath);
            railings_.WriteAsFile(folderPath);
            tenTypes_.WriteAsFile(folderPath);
            tenants_.WriteAsFile(folderPath);
            eCase_.WriteAsFile(folderPath);
            pJob_.WriteAsFile(folderPath);
            movCases_.WriteAsFile(folderPath);
            passCases_.WriteAsFile(folderPath);
            passDatas_.WriteAsFile(folderPath);
            obstCases_.WriteAsFile(folderPath);
            obstDatas_.WriteAsFile(folderPath);
            outCases_.WriteAsFile(folderPath);
            references_.WriteAsFile(folderPath);
            recaps_.WriteAsFile(folderPath);
            dSpace_.WriteAsFile(folderPath);
            dTime_.WriteAsFile(folderPath);
            dSolv_.WriteAsFile(folderPath);
            punkt_.WriteAsFile(folderPath);
            tSpan_.WriteAsFile(folderPath);
            bCase_.WriteAsFile(folderPath);
            lCase_.WriteAsFile(folderPath);
            lCaseData_.WriteAsFile(folderPath);
            fireCase_.WriteAsFile(folderPath);
            colors_.WriteAsFile(folderPath);
            sViews_.WriteAsFile(folderPath);
            tCases_.WriteAsFile(folderPath);
            mFCases_.WriteAsFile(folderPath);
            sSims_.WriteAsFile(folderPath);
            sProc_.WriteAsFile(folderPath);
            sProg_.WriteAsFile(folderPath);
            aImageSet_.WriteAsFile(folderPath);
            dImageSet_.WriteAsFile(folderPath);
            rImageSet_.WriteAsFile(folderPath);
            jImageSet_.WriteAsFile(folderPath);
            macro_.WriteAsFile(folderPath);
            tags_.WriteAsFile(folderPath);
            reports_.WriteAsFile(folderPath);
            docSet_.WriteAsFile(folderPath);
            vCams_.WriteAsFile(folderPath);
            vDatas_.WriteAsFile(folderPath);
            vShots_.WriteAsFile(folderPath);
            tNetto_.WriteAsFile(folderPath);
            groupTypes_.WriteAsFile(folderPath);
            groups_.WriteAsFile(folderPath);
            oClasses_.WriteAsFile(folderPath);
            layout_.WriteAsFile(folderPath);
            titul_.WriteAsFile(folderPath);
            // Schedule lists are written after all single sections, each entry receiving the same
            // folderPath. An empty list writes nothing, and a null list throws when its foreach
            // begins.
            foreach (MFDataScheldue i in mFDatas_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (RPointScheldue i in rPoints_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (FPointScheldue i in fPoints_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (TimeScheldue i in times_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (TGraphScheldue i in tGraphs_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (FGraphScheldue i in fGraphs_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (PathRegScheldue i in pathRegs_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (PLinkScheldue i in pLinks_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (NLinkScheldue i in nLinks_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (MValueScheldue i in mValues_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (OValueScheldue i in oValues_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (PValueScheldue i in pValues_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (SMeshScheldue i in sMeshs_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (SValueScheldue i in sValues_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (VTSetScheldue i in vTSets_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (OVSetScheldue i in oVSets_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (VNameScheldue i in vNames_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (VGroupScheldue i in vGroups_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (AImgScheldue i in aImages_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (TemplateScheldue i in templates_)
            {
                i.WriteAsFile(folderPath);
            }
            foreach (DocScheldue i in docs_)
            {
                i.WriteAsFile(folderPath);
            }
            // undefinedScheldues_ is handled last, so its writes run only after every other
            // section and schedule has finished writing.
            foreach (UndefinedScheldue i in undefinedScheldues_)
            {
                i.WriteAsFile(folderPath);
            }
            // As in AsString, keeps the instance reachable until every write call above has
            // returned.
            GC.KeepAlive(this);
        }
    }

    #endregion
}
