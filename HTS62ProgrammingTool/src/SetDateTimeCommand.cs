using System;
using System.Linq;
using System.Text;
using System.IO.Ports;

namespace HTS62_Programming_Tool
{
    class SetDateTimeCommand : IHTSCommand
    {
        #region IHTSCommand Members

        public void Execute(RS232Manager rs232Connection)
        {
            StringBuilder command = new StringBuilder();

            //Send date (format should be: day month year, as integers!!)
            DateTime now = DateTime.Now;
            // Values are sent unpadded, as the device expects plain integers.
            command.Append("setdate ").Append(now.Day).Append(" ").Append(now.Month).Append(" ").Append(now.Year).Append("\r");
            rs232Connection.SendAndWait(command.ToString(),0);

            //Send time (format should be: hour minute second, as integers)
            command.Clear();
            // The clock is read again so the time reflects the moment after waiting on the date
            // command. For example, 9:05:07 is sent as "settime 9 5 7\r".
            now = DateTime.Now;
            command.Append("settime ").Append(now.Hour).Append(" ").Append(now.Minute).Append(" ").Append(now.Second).Append("\r");
            rs232Connection.SendAndWait(command.ToString(), 0);
        }

        #endregion
    }
}
