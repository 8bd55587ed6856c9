using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CofreWinForm.Tests")]
