using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace FileCSV
{
	/// <summary>
	/// FileCSV class : DLL for reading and writing files
	/// The following methods are available to work with the file object
	///		public ReadFile();
	///		public ReadFile(string name);
	///		public ReadFile(string name, int chan);
	///		public Read(ref int[] buffer, ref int size);
	///		Property String FileName;
	///		Property Int Channels;
	/// </summary>
	public class ReadFile
	{
		/// <summary>
		/// Stays open between Read calls so that lines are consumed in sequence, and is closed by
		/// CloseDataFile or by a read error.
		/// </summary>
		private StreamReader sr;

		/// <summary>
		/// Info structure 
		/// </summary>
		private struct INFO
		{
			public	string	filename;		/* m_Info.filename; name of file to read */
			public	bool	chan;			/* m_Info.chan; number of channels was set */
			public	bool	file;			/* m_Info.file; file was selected */
			public	bool	open;			/* m_Info.open; true open, false closed */
			public	int		channelcount;	/* m_Info.channelcount; Number of channels in CSV */
			public	int		channels;		/* m_Info.channels; channels to be read */
			public	ulong	pos;			/* m_Info.pos; position in impulse file */
		}
		private	INFO m_Info = new INFO();

		public ReadFile() { 
			m_Info.chan				= false;
			m_Info.file				= false;
			m_Info.filename			= "";
			m_Info.channelcount		= 0;
			m_Info.channels			= 0;
			m_Info.pos				= 0;
			m_Info.open				= false;
		}
		public ReadFile(string name) {
			m_Info.chan				= false;
			m_Info.file				= true;
			m_Info.channelcount		= 0;
			m_Info.filename			= name;
			m_Info.channels			= 0;
			m_Info.pos				= 0;
			m_Info.open				= false;
		}
		public ReadFile(string name, int chan) {
			m_Info.chan				= true;
			m_Info.file				= true;
			m_Info.channelcount		= 0;
			m_Info.filename			= name;
			m_Info.channels			= chan;
			m_Info.pos				= 0;
			m_Info.open				= false;
		}
		public bool OpenDialog() {
			OpenFileDialog	m_Dlg		= new OpenFileDialog();
			m_Dlg.InitialDirectory		= System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			m_Dlg.Filter				= "Data File(*.CSV)|*.csv";
			m_Dlg.FilterIndex			= 0 ;
			m_Dlg.RestoreDirectory		= true ;
			if( m_Dlg.ShowDialog() == DialogResult.OK ) {
				CloseDataFile();
				m_Info.filename		= m_Dlg.FileName;
				m_Info.file			= true;
				m_Info.open			= false;
				return true;
			} else { return false;}
		}
		public	string FileName {
			// Closes any open stream and resets the line position, so the next Read opens the new
			// file at its first line.
			set { CloseDataFile(); m_Info.file = true; m_Info.pos = 0;m_Info.filename = value;  }
			get { return m_Info.filename; }
		}
		public	int Channels {
			set { m_Info.chan =true;  m_Info.pos = 0;  m_Info.channels = value; }
			get { return m_Info.channels; }
		}

		/// <summary>
		/// Read method reads samples from data file.
		/// </summary>
		/// <param name="buffer">ref int[] size of type 'int' </param>
		/// <param name="size">ref int 'size'</param>
		/// <returns>bool</returns>
		public bool Read(ref int[] buffer, ref int size) {
			ulong start,end,m;
			string line = "";

			// Both a file name and a channel count must be set before reading.
			if( !m_Info.file || !m_Info.chan)	/* A file was not selected */
				return false;

			if( !File.Exists(m_Info.filename))	/* File couldn't be found */
				return false;					/* Return, couldn't find the file */

			m = 0;								/* Start at 0, m will be index in buffer */
			start	= m_Info.pos;				/* Impulse start position */
			// The buffer must hold size times Channels ints, one group of Channels values for each
			// line read.
			end		= start + (ulong)size;		/* Impulse final position */

			if(!m_Info.open) {					/* File is not open, open the inoput file */
				if( !OpenTextFile())
					return false;				/* Couldnt be opened for reading an exit read */
			}

			try {	/* Get one text line for each sample */
				for(ulong i=start;i<end;i++) {	
					if((line = sr.ReadLine()) != null) {
						int size2 = 0;			/* Length of text remaining */
						int start2 = 0;			/* start position for comma search */
						int stop = 0;			/* start position comma search */

						for(int j =0; j<m_Info.channels;j++) {
							size2	= line.Length - start2;			/* size of substring to search */
							stop	= line.IndexOf(",",start2,size2);/* position of comma */
							// A channel whose value has no comma after it is stored as 0, which
							// includes the last field of a line that has no trailing comma.
							if(stop == -1) {							/* end of line to search */
								buffer[m++] = 0;						/* if no comma exit sub with 0 in buffer */
							} else {
								// Parses the text between commas, with a point as the decimal
								// separator whatever the culture, and scales it to whole
								// millionths, so "1.5" becomes 1500000. Values whose magnitude is
								// beyond about 2147.48 overflow the int cast.
								buffer[m++] = (int)(Convert.ToDouble(line.Substring(start2,stop-start2),CultureInfo.InvariantCulture)*1000000.0);	/* Convert to scaled integer */
								start2	= stop+1;						/* new start positioch */
							}
						}
					} else {
						// Reports how many lines were read by this call before the file ran out.
						// The position is not advanced, so the next call starts again at the old
						// position.
						size = (int)(i - m_Info.pos);				/* update the size = number of times through loop */
						return false;								/* Problem return */
					}
				}
				// The position only tracks lines handed out by this reader, and the next call
				// continues from the open stream.
				m_Info.pos = end;									/* New text sample position for next time */
			} catch { m_Info.open = false; sr.Close(); return false; }

			return true;
		}

		public bool CloseDataFile() {
			if(m_Info.open) {
				sr.Close();
				m_Info.open = false;
			}
			return true;
		}

		private bool OpenTextFile() {
			sr = new StreamReader(m_Info.filename);
			m_Info.open = true;
			return true;
		}

	}
}
