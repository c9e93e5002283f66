// Assembly attributes of the plug-in replacements: the host (Example) and the tests may use their internal members.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]
