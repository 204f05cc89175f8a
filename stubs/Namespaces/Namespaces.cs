// Stand-in for namespaces the game imports but uses nothing from (UnityEditor, EvreLix.Player, EvreLix.Items): a namespace needs a type to exist.
namespace UnityEditor { internal class Placeholder {} }
namespace EvreLix.Player { internal class Placeholder {} }
namespace EvreLix.Items { internal class Placeholder {} }
