// Namespaces that game files import (GiftWinodw.cs: ObveZa.Utility; MainManager.cs: ObveZa.Native.iPhone,
// ObveZa.Ios2x) but from which they use nothing; declared empty so the using directives resolve.
namespace ObveZa.Utility
{
}

namespace ObveZa.Native.iPhone
{
}

namespace ObveZa.Ios2x
{
}
