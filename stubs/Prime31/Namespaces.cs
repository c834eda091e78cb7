// Stand-in for the Prime31 Windows store plugin (a billing service, not rebuilt; it never grants):
// the other namespaces StoreManager names in its usings. Nothing of them is used.
namespace Prime31
{
}

namespace Prime31.MW8
{
}

namespace Assets.PluginDecoy
{
}
