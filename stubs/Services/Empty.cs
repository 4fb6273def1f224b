// Stand-ins for libraries the scripts only import (TouchScript.Gestures, Prime31, Types): an empty class in each so the namespace exists.
namespace TouchScript.Gestures
{
    internal class TouchScriptGesturesNamespace
    {
    }
}

namespace Prime31
{
    internal class Prime31Namespace
    {
    }
}

namespace Types
{
    internal class TypesNamespace
    {
    }
}
