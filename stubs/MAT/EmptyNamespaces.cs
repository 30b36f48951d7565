// Stand-in for namespaces the code imports but takes nothing from: MAT's Windows Phone plugin (MATWP8) and the studio's EpicCommon.
// A namespace with no type is not visible from another assembly, so each holds one internal placeholder for `using` to compile.
namespace MATWP8 { internal static class Placeholder { } }
namespace EpicCommon { internal static class Placeholder { } }
