// ChargeMultiUIState imports this namespace but calls none of its extension methods, so it only
// has to exist.
namespace Extensions
{
}
