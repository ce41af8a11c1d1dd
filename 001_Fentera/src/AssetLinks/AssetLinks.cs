// The AssetLink family (AssetLink, CardLink, ...) lives in the global namespace; scripts that
// still import this namespace keep compiling against it.
namespace AssetLinks
{
}
