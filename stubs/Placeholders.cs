// Stand-ins for outside libraries the code imports but takes nothing from (Bolt, LiquidLabs); each namespace needs to exist for its using to compile.
namespace Bolt.Utils { internal static class Placeholder { } }
namespace LiquidLabs.Extensions { internal static class Placeholder { } }
