using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows;

namespace FENLADOR.WebVideoDownloader.Core {
	/// <summary>
	/// This class takes the description and formats it so it fits into the video item description.
	/// </summary>
	public class VideoDescriptionConverter : IValueConverter {
		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			// Throws when value or parameter is null; parameter is the line width in characters.
			string description = value.ToString();
			//Rip out newlines and returnlines to get a white string
			description = description.Replace( "\r", string.Empty );
			description = description.Replace( "\n", string.Empty );

			int countLines;
			if( !int.TryParse( parameter.ToString(), out countLines ) ) {
				return description;
			}

			// Text no longer than one line is returned unchanged, without the trailing space the
			// wrapping loop adds.
			if( description.Length <= countLines ) {
				return description;
			}

			//Merry go round the split string making lines of the given length plus the nearest whole word.
			//Total characters is 192.
			StringBuilder returnString = new StringBuilder();
			string[] split = description.Split( new char[] { ' ' } );
			int chars = 0;
			for( int i = 0 ; i < split.Length ; i++ ) {
				chars += split[i].Length + 1; //So the one extra for the split char;
				// The break comes before the word that crosses the width, so lines end on whole
				// words; a single word longer than the width still gets a line to itself.
				if( chars >= countLines ) {
					returnString.AppendLine();
					chars = split[i].Length + 1;
				}

				returnString.Append( split[i] + " " );

				// Output is capped at about 192 characters plus "...", checked after each word, so
				// the last word may push it past 192.
				if( returnString.Length >= 192 ) {
					returnString.Append( "..." );
					break;
				}
			}

			return returnString.ToString();
		}

		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			throw new NotSupportedException();
		}
	}
}
