using System;
using IXVEVO.SSF.WebService;

namespace SolutionsFrameworkService
{
  /// <summary>
  /// Starts the web service on the port of the first argument (8092 unless told) and stops it on
  /// Enter or at the end of standard input.
  /// </summary>
  public static class Program
  {
    public static void Main(string[] args)
    {
      var server = args.Length > 0 ? new SsfWebserver(int.Parse(args[0])) : new SsfWebserver();
      server.Start();
      Console.WriteLine("Listening; press Enter to stop.");
      Console.ReadLine();
      server.Stop();
    }
  }
}
