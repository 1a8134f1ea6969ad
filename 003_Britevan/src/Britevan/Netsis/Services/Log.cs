/*
 * Writes a message to the Windows Application event log under the source Service.Netsis.Britevan,
 * registering that source on first use.
 */
using System.Diagnostics;
namespace Britevan.Netsis.Services
{
    public class Log
    {
       public static void LogKaydet(string hata, int hataId = 0,EventLogEntryType err=EventLogEntryType.Error)
        {
            string logName = "Service.Netsis.Britevan";

            string source = "Application";
            string message = hata;

            // Registration happens once; later calls find the source and write directly.
            if (!EventLog.SourceExists(logName))
            {
                EventLog.CreateEventSource(logName, source);
            }
            EventLog.WriteEntry(logName, message,err,hataId);
        }
   }
}
