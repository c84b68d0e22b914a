// placeholder
namespace Facebook.Unity
{
}
