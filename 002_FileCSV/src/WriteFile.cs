using System;
using System.Globalization;
using System.IO;

namespace FileCSV
{
	/// <summary>
	/// WriteFile class to write timestamped rows of channel values to a CSV file.
	/// The following methods are available.
	///		WriteFile w = new WriteFile();
	///		WriteFile t = new WriteFile("name");
	///		boolean AddToFile(ref float[] chanbuffer, int chansize, ref float[] ambbuffer, int ambsize);
	///		boolean AddFileHeared(string[] header, int size);
	/// </summary>
	public class WriteFile
	{
		private	struct INFO {
			public	string	filename;	/* m_Info.filename, name of file to write CSV file */
			public	bool	created;	/* m_Info.created, has the file been created */
			public	bool	append;		/* m_Info.append, should file be appened if it already exists. */
			public	int		channelcount;	/* m_Info.channelcount, number of channels written */
		}
		private INFO m_Info = new INFO();

		public WriteFile() {
			m_Info.append		= false;
			m_Info.created		= false;
			m_Info.channelcount	= 0;
			m_Info.filename		= System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\default.CSV";
		}
		public WriteFile(string name) {
			m_Info.append		= false;
			m_Info.created		= false;
			m_Info.channelcount	= 0;
			CheckFilename(ref name);
			m_Info.filename		= name;
		}
		public	string FileName {
			set {
				CheckFilename(ref value);
				m_Info.filename = value;
			}
			get { return m_Info.filename; }
		}


		public bool AddFileHeared(string[] header, int size) {
			StreamWriter w;
			int i;

			try {
				if(!m_Info.created) {
					// Set before the file is created, so a failed create is not retried on the
					// next call.
					m_Info.created = true;
					if(!m_Info.append) {
						// Truncates an existing file on the first write, unless Append is set.
						w = File.CreateText(m_Info.filename);
					} else {
						w  = File.AppendText(m_Info.filename);
					}
					w.Close();
				}
				using (w = File.AppendText(m_Info.filename)) {
					w.Write("Timestamp,");
					for(i =0;i<size-1;i++) {
						w.Write(header[i] + ",");
					}
					// Every row ends with a trailing comma, which matches the rows written by
					// AddToFile. The size argument must be at least 1.
					w.WriteLine(header[size-1] + ",");
				}
			} catch { return false; }
			return true;
		}
		
		public bool AddToFile(ref float[] chanbuffer, int chansize, ref float[] ambbuffer, int ambsize) {
			int i;
			DateTime time = DateTime.Now;
			StreamWriter w;

			try {
				if(!m_Info.created) {
					m_Info.created = true;
					if(!m_Info.append) {
						w = File.CreateText(m_Info.filename);
					} else {
						w  = File.AppendText(m_Info.filename);
						// Separates the new rows from the data already in the file.
						w.WriteLine();
					}
					w.Close();
				}
				using (w = File.AppendText(m_Info.filename)) {
					// The timestamp format follows the current culture, and ambient values are
					// written before the channel values. Values always take a point as the decimal
					// separator, so that each stays one field in a comma culture.
					w.Write(time.ToShortDateString() + " " + time.ToLongTimeString() +',');
					i = 0;
					for(;i<ambsize;i++) {
						w.Write(ambbuffer[i].ToString(CultureInfo.InvariantCulture) + ",");
					}
					i = 0;
					for(;i<chansize;i++) {
						w.Write(chanbuffer[i].ToString(CultureInfo.InvariantCulture) + ",");
					}
					w.WriteLine();
				}
			} catch { return false; }
			return true;
		}

		private void CheckFilename(ref string name) {
			char[]	m_Dot			= ".".ToCharArray();						/* looking for dot in name */
			string	extension 		= ".CSV";
			int		filenameend		= name.LastIndexOfAny(m_Dot);				/* if there is a '.' all us to read extension */
			// A dot at index 0, or a dot inside a directory part, is not treated as an extension.
			// The whole name is kept and ".CSV" is appended.
			if(filenameend <= 0 || filenameend < name.LastIndexOfAny(new char[] { '\\', '/' })) {	/* If not found in the file part set end of name */
				filenameend = name.Length;										/* set filename end to whole string */
			}
			// Any existing extension is replaced, so "data.txt" becomes "data.CSV".
			name = name.Substring(0,filenameend) + extension;					/* resize file name size */
		}

		public bool Append {
			set { m_Info.append = value; }
			get { return m_Info.append; }
		}


	}
}
