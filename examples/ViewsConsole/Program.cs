/*
 * Reads employees from a CSV file, serves them and a fixed department list through a
 * StaffInfoSource, and drives that source through a RootInfoViewSource from the console. Run
 * prints the records sorted by the given column, raises the first entry's age through an edit
 * buffer, runs the raise command, which changes salaries and starts a refresh, prints again and
 * saves the view settings. ConsolePlatformCallbacks blocks while background work runs and prints
 * its progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CalbeVel.Core;
using CalbeVel.InfoViews.Base;

namespace ViewsConsole
{
	/// <summary>
	/// Property names match the MappingName values of StaffInfoSource's fields; ReadCsv fills them
	/// from the seven cells in declaration order.
	/// </summary>
	public class Employee
	{
		public string Name { get; set; }
		public int Age { get; set; }
		public double Salary { get; set; }
		public bool Active { get; set; }
		public DateTime Hired { get; set; }
		public Level Level { get; set; }
		public string Dept { get; set; }
	}

	public class Department
	{
		public string Code { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// The application's settings accessor: the framework's own settings, nothing added.
	/// </summary>
	class ConsoleSettings : BaseAccessor
	{
		/// <summary>
		/// The public constructor wraps the settings root; the private one builds the accessors
		/// that CreateChildAccessor hands out, so every level of the settings tree is a
		/// ConsoleSettings.
		/// </summary>
		public ConsoleSettings( ISettingsDbNode node ) : base( node ) { }
		ConsoleSettings( string name, BaseAccessor parent, ISettingsDbNode node ) : base( name, parent, node ) { }

		protected override BaseAccessor CreateChildAccessor( string name, ISettingsDbNode node )
		{
			return new ConsoleSettings( name, this, node );
		}
	}

	/// <summary>
	/// Console platform: waits for the worker, printing the command's progress.
	/// </summary>
	class ConsolePlatformCallbacks : IInfoViewPlatformCallbacks
	{
		/// <summary>
		/// Polls the execution every 10 ms while the worker is busy and prints a line only when it
		/// differs from the last one; a negative progress prints nothing. With progress 0.5 and
		/// message Ann the line is "   50% Ann", the number right-aligned to three places.
		/// </summary>
		public void DisplayBackgroundWork( BackgroundWorker worker, IExecutionControl exec )
		{
			Console.WriteLine( exec.GetExecutionMessage() );
			string last = null;
			while( worker.IsBusy )
			{
				float progress;
				string message;
				exec.GetExecutionProgressAndMessage( out progress, out message );
				string line = progress < 0 ? null : string.Format( "  {0,3:0}% {1}", progress * 100, message );
				if( line != null && line != last ) Console.WriteLine( last = line );
				Thread.Sleep( 10 );
			}
		}

		/// <summary>
		/// Runs the method at once on the calling thread, whether or not waitForFinish is set.
		/// </summary>
		public void ExecInMainThread( AsyncCallMethod method, bool waitForFinish )
		{
			method();
		}
	}

	static class Program
	{
		/// <summary>
		/// Every failure, the wrong argument count included, ends as one line on standard error and
		/// exit code 1.
		/// </summary>
		static int Main( string[] args )
		{
			try
			{
				if( args.Length != 3 )
					throw new ArgumentException( "usage: ViewsConsole.exe EMPLOYEES.csv SETTINGS.xml SORT-COLUMN" );
				Run( args[0], args[1], args[2] );
				return 0;
			}
			catch( Exception e )
			{
				Console.Error.WriteLine( "error: " + e.Message );
				return 1;
			}
		}

		static void Run( string csvPath, string settingsPath, string sortColumn )
		{
			List<Employee> employees = ReadCsv( csvPath );
			List<Department> departments = new List<Department>
			{
				new Department { Code = "DEV", Name = "Development" },
				new Department { Code = "FIN", Name = "Finance" },
				new Department { Code = "OPS", Name = "Operations" },
			};

			StaffInfoSource staff = new StaffInfoSource();
			// The handlers hand over the same list objects each time, so the raise command's
			// changes to employees are what the source reads afterwards.
			staff.OnGetList += ( s, a ) => a.List = employees;
			staff.departments.OnGetList += ( s, a ) => a.List = departments;
			staff.raiseCommand.OnExecute += ( s, a ) =>
			{
				// Salary grows by 5% rounded to cents, 1234.56 becoming 1296.29, and progress is
				// an integer percentage: with three employees 33, 66, then 100. An empty list
				// skips the loop, so there is no division by zero.
				for( int i = 0; i < employees.Count; ++i )
				{
					employees[i].Salary = Math.Round( employees[i].Salary * 1.05, 2 );
					a.Execution.ProgressMessage = employees[i].Name;
					a.Execution.Progress = ( i + 1 ) * 100 / employees.Count;
					Thread.Sleep( 50 );
				}
				staff.BeginRefresh();
			};

			SettingsDb db = new SettingsDb();
			if( !db.LoadFrom( settingsPath ) ) db.SetEmpty();
			RootInfoViewSource view = new RootInfoViewSource( staff, new ConsoleSettings( db.Root ) );
			view.PlatformCallbacks = new ConsolePlatformCallbacks();
			view.OnEverythingRefreshed += ( s, e ) => Console.WriteLine( "(source refreshed)" );

			PrintTree( view, sortColumn );

			InfoViewEntry entry = view.GetFirstEntry();
			InfoViewField age = view.FieldByName( "Age" );
			// The age is raised by one between BeginEdit and EndEdit; the line printed before
			// EndEdit shows the buffered value beside employees[0].Age, and the cast needs the
			// field's value to be an int.
			entry.BeginEdit();
			entry.SetFieldValue( age, (int)entry.GetFieldValue( age ) + 1 );
			Console.WriteLine( "Editing {0}: age {1} in the edit buffer, {2} in the source", entry.GetFieldValue( view.FieldByName( "Name" ) ),
				entry.GetFieldValue( age ), employees[0].Age );
			entry.EndEdit();
			Console.WriteLine( "After EndEdit the source has age {0}", employees[0].Age );
			entry.Dispose();

			InfoViewCommand raise = view.CommandByName( "raise" );
			Console.WriteLine( "Running '{0}'", raise.Title );
			raise.Execute( new InfoViewCommand.ExecutionArgs() );

			PrintTree( view, sortColumn );
			db.SaveTo( Path.GetFullPath( settingsPath ) );
			Console.WriteLine( "Settings saved to {0}", settingsPath );
		}

		/// <summary>
		/// Only the top source is sorted, and only its direct nested sources are printed, not
		/// theirs.
		/// </summary>
		static void PrintTree( InfoViewSource view, string sortColumn )
		{
			PrintRecords( view, sortColumn );
			foreach( InfoViewSource nested in view.NestedSources )
				PrintRecords( nested, null );
		}

		/// <summary>
		/// Prints a source's records as its binding list shows them, sorted by the source.
		/// </summary>
		static void PrintRecords( InfoViewSource view, string sortColumn )
		{
			IEnumerable records = view.GetBindingSource();
			PropertyDescriptorCollection columns = ( (ITypedList)records ).GetItemProperties( null );
			if( sortColumn != null )
			{
				// Find ignores case, so "salary" matches Salary; an unknown name throws, which
				// Main reports with exit code 1.
				PropertyDescriptor sortBy = columns.Find( sortColumn, true );
				if( sortBy == null )
					throw new ArgumentException( string.Format( "Unknown column '{0}' in {1}", sortColumn, view.Title ) );
				( (IBindingList)records ).ApplySort( sortBy, ListSortDirection.Ascending );
			}
			Console.WriteLine( "== {0}{1}", view.Title, sortColumn == null ? "" : " by " + sortColumn );
			string[] titles = columns.Cast<PropertyDescriptor>().Select( c => view.FieldByName( c.Name ).Title ).ToArray();
			Console.WriteLine( string.Join( " | ", titles ) );
			foreach( object record in records )
				Console.WriteLine( string.Join( " | ", columns.Cast<PropertyDescriptor>().Select( c => Format( c.GetValue( record ) ) ) ) );
		}

		/// <summary>
		/// Dates print as year-month-day, doubles with two decimals, 1296.288 as 1296.29; anything
		/// else goes through the invariant culture, null giving an empty string.
		/// </summary>
		static string Format( object value )
		{
			if( value is DateTime ) return ( (DateTime)value ).ToString( "yyyy-MM-dd", CultureInfo.InvariantCulture );
			if( value is double ) return ( (double)value ).ToString( "0.00", CultureInfo.InvariantCulture );
			return Convert.ToString( value, CultureInfo.InvariantCulture );
		}

		static List<Employee> ReadCsv( string path )
		{
			List<Employee> res = new List<Employee>();
			string[] lines = File.ReadAllLines( path );
			for( int i = 1; i < lines.Length; ++i )
			{
				if( lines[i].Trim().Length == 0 ) continue;
				string[] cells = lines[i].Split( ',' );
				if( cells.Length != 7 )
					throw new FormatException( string.Format( "{0} line {1}: 7 cells expected", path, i + 1 ) );
				CultureInfo inv = CultureInfo.InvariantCulture;
				res.Add( new Employee
				{
					Name = cells[0],
					Age = int.Parse( cells[1], inv ),
					Salary = double.Parse( cells[2], inv ),
					Active = bool.Parse( cells[3] ),
					Hired = DateTime.Parse( cells[4], inv ),
					Level = (Level)Enum.Parse( typeof( Level ), cells[5] ),
					Dept = cells[6],
				} );
			}
			return res;
		}
	}
}
