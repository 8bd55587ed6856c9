using System;
using System.Linq;
using RelatorioEditavel;

// Prints the NF-e field catalogue of the editable report: each top-level group (or the group named on
// the command line, e.g. "ICMSTot") with the fields under it.
public static class Program
{
    public static void Main(string[] args)
    {
        var fields = NFeXmlFields.ListXmlFields;
        foreach (var group in fields.Where(f => args.Length == 0 ? f.ParentName == null : f.PathName == args[0]))
        {
            Console.WriteLine(group.FriendlyName + (group.IsFromProduct ? " [por produto]" : ""));
            foreach (var field in fields.Where(f => f.ParentName == group.PathName && f.IsFromProduct == group.IsFromProduct))
            {
                Console.WriteLine("    " + field.PathName + "\t" + field.FriendlyName);
            }
        }
    }
}
