// Stand-in: empty declarations of the phone build's namespaces that src/ names in its
// `using` lines (Android, XNA GamerServices and Storage, Plugin.CurrentActivity). The
// desktop build has none of them, and src/ uses no type of theirs.
namespace Android { }
namespace Android.OS { }
namespace Android.App { }
namespace Android.Content { }
namespace Android.Content.Res { }
namespace Android.Views { }
namespace Android.Runtime { }
namespace Microsoft.Xna.Framework.GamerServices { }
namespace Microsoft.Xna.Framework.Storage { }
namespace Plugin.CurrentActivity { }
