/*
 * Private constructors for three title item kinds, each setting its TitulItemType; the version
 * form chains to the parameterless one, so the type is set before Version and SubVersion.
 */
namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class IdTitulItem
    {
        private IdTitulItem() { Type = TitulItemType.FT_TTT_ID; }
    }

    public partial class NameTitulItem
    {
        private NameTitulItem() { Type = TitulItemType.FT_TTT_NAME; }
    }

    public partial class VersionTitulItem
    {
        private VersionTitulItem() { Type = TitulItemType.FT_TTT_VERSION; }

        private VersionTitulItem(int version, int subversion) : this()
        {
            Version = version;
            SubVersion = subversion;
        }
    }
}
