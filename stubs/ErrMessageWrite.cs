// Replaces the outside logger Nova.Correct.Log.ErrMessageWrite: writes trace lines.
using System.Diagnostics;

namespace Nova.Correct.Log
{
    public static class ErrMessageWrite
    {
        public static void OutputTraceString(string message)
        {
            Trace.WriteLine(message);
        }

        public static void OutputErrorString(string message)
        {
            Trace.WriteLine("ERROR " + message);
        }
    }
}
