using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace telbeVex.Classes.Utils
{
    public class RPLog
    {
        private string _filename;

        public RPLog(string filename)
        {
            _filename = filename;
        }

        public void Write(string message )
        {
            // Any failure to open or write the file is swallowed, so logging never throws to the
            // caller.
            try
            {
                // Null or empty messages write nothing.
                if (!string.IsNullOrEmpty(message))
                {

                    // Each entry is one CRLF-ended line stamped with local time.
                    message = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " -> " + message + "\r\n";
                    byte[] array = Encoding.UTF8.GetBytes(message);
                    FileStream fs = new FileStream(_filename, FileMode.Append, FileAccess.Write);
                    if (fs != null)
                    {
                        fs.Write(array, 0, array.Length);
                        fs.Close();
                    }
                }
            }
            catch (Exception)
            {
            }

        }



    }
}
