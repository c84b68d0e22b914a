// Stand-in for the SimpleJSON plug-in: the scripts only name its namespace.
namespace SimpleJSON
{
}
