// Stand-in for the Revit API (not the host's code): namespaces the add-in names in using lines without using a type of them.
namespace Autodesk.Revit.DB.Structure { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Structure.StructuralSections { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Mechanical { internal static class NamespaceMarker { } }
