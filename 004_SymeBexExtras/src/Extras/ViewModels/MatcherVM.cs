/*
 * A matcher settings object that delegates parsing to an inner Matcher and exposes its result as
 * LatestMatch. MatchUpdated is raised only when the match text actually changes. HeaderToMatch,
 * CellsToMatch and Format are marked Savable for the SavableObject base, which starts loading them
 * at construction. CsvData_Insert builds the CellsToMatch list by inserting a cell's index at the
 * caret.
 */
using SymeBex.Extras.Helpers;
using SymeBex.Extras.IOC;
using SymeBex.Extras.Settings;
using System.Threading.Tasks;
using SymeBex.Interfaces;
using SubCXData = SymeBex.Extras.Models.CSVData;
using System.Xml.Serialization;
using SymeBex.Models;
using System;
using Newtonsoft.Json;
using SymeBex.Settings.Interfaces;
using SymeBex.Settings;

namespace SymeBex.Extras.ViewModels
{
	public class MatcherVM : SymeBex.Extras.Settings.SavableObject, IMatcher
	{
		#region Properties

		public event EventHandler<string> MatchUpdated;

		[SymeBex.Settings.Savable]
		public string HeaderToMatch
		{
			get
			{
				return this.headerToMatch;
			}
			set
			{
				this.Set(nameof(this.HeaderToMatch), ref this.headerToMatch, value);
			}
		}

		[SymeBex.Settings.Savable]
		public string CellsToMatch
		{
			get
			{
				return this.cellsToMatch;
			}
			set
			{
				this.Set(nameof(this.CellsToMatch), ref this.cellsToMatch, value);
			}
		}

		[SymeBex.Settings.Savable]
		public string Format
		{
			get => this.format;
			set => this.Set(nameof(this.Format), ref this.format, value);
		}

		public string LatestMatch
		{
			get
			{
				return this.latestMatch;
			}
			private set
			{
				// Set returns false for an equal value, so repeated identical matches raise no
				// event.
				if (this.Set(nameof(this.LatestMatch), ref this.latestMatch, value))
				{
					this.MatchUpdated?.Invoke(this, this.latestMatch);
				}
			}
		}

		public int FileCaretPosition
		{
			get
			{
				return this.fileCaretPosition;
			}
			set
			{
				this.Set(nameof(this.FileCaretPosition), ref this.fileCaretPosition, value);
			}
		}

		#endregion Properties

		#region XMethods

		public async Task ParseAsync(string data)
		{
			await this.matcher.ParseAsync(data);
		}

		#region File Methods

		/// <summary>
		/// Adds a comma on the side that needs one. For example, "1,2" with the caret at 3 and
		/// index 5 becomes "1,2,5"; "3" with the caret at 0 becomes "5,3"; an empty string becomes
		/// "5". The caret then moves to the end.
		/// </summary>
		private void CsvData_Insert(object sender, System.EventArgs e)
		{
			string index = (sender as SubCXData).Index.ToString();
			string toAdd = index;

			if (this.CellsToMatch.Length == 0)
			{
				toAdd = index;
			}
			else if (this.FileCaretPosition > 0)
			{
				if (this.CellsToMatch[this.FileCaretPosition - 1] != ',')
				{
					toAdd = ',' + index;
				}
			}
			else if (this.FileCaretPosition != this.CellsToMatch.Length)
			{
				if (this.CellsToMatch[this.FileCaretPosition] != ',')
				{
					toAdd = index + ',';
				}
			}

			this.CellsToMatch = this.CellsToMatch.Insert(this.FileCaretPosition, toAdd);
			this.FileCaretPosition = this.CellsToMatch.Length;
		}

		#endregion File Methods

		/// <summary>
		/// Passes null settings and an empty id to the main constructor.
		/// </summary>
		public MatcherVM() : this(null, string.Empty)
		{ }

		private readonly IMatcher matcher = new Matcher();

		private string format;
		private int fileCaretPosition = 0;
		private string cellsToMatch = "";
		private string headerToMatch = "";
		private string latestMatch = "";

		/// <summary>
		/// The base receives the settings only when they are a SubCXDoc, and null otherwise.
		/// Loading starts without being awaited, so saved values may arrive after construction.
		/// </summary>
		public MatcherVM(SymeBex.Settings.Interfaces.ISettingsService settings, string id) : base((settings as SymeBex.Settings.SubCXDoc), id, false)
		{
			// Results from the inner matcher feed LatestMatch, which in turn raises this object's
			// MatchUpdated.
			this.matcher.MatchUpdated += (s, e) => this.LatestMatch = e;
#pragma warning disable 4014 // Fire and forget
			this.LoadSettingsAsync();
#pragma warning restore 4014 // Fire and Forget
		}
		public string Parse(string data) => this.matcher.Parse(data);

		#endregion XMethods
	}
}
