// Replacement for fo-dicom 4 (small, own code): the namespaces the library imports but takes nothing from.
namespace Dicom.Imaging.LUT
{
    // A namespace exists for a using directive only when it holds a type.
    internal static class NamespaceMarker { }
}

namespace Dicom.Imaging.Codec
{
    internal static class NamespaceMarker { }
}

namespace Dicom.Imaging.Render
{
    internal static class NamespaceMarker { }
}
