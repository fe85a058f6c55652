// Stand-in for the WinCE Application Manager (CEAppMgr.exe), the Windows desktop tool that installs
// CAB files on a connected Windows CE device. It installs nothing: each start appends one line to
// CEAppMgr.log beside this exe, the number of arguments, then each argument whole in brackets.
using System;
using System.IO;
using System.Reflection;

namespace CEAppMgr
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string line = args.Length.ToString();
            foreach (string arg in args)
            {
                line += " [" + arg + "]";
            }
            File.AppendAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CEAppMgr.log"),
                               line + Environment.NewLine);
        }
    }
}
