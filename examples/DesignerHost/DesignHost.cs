using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DesignerHost
{
	/// <summary>
	/// Stands in for the designer host of an IDE: a DesignSurface with a UserControl root and the
	/// services such a host supplies. Components created through it are sited, named and
	/// announced through IComponentChangeService.
	/// </summary>
	public class DesignHost : IDisposable
	{
		readonly DesignSurface surface;

		public DesignHost()
		{
			ServiceContainer services = new ServiceContainer();
			services.AddService( typeof( INameCreationService ), new NameCreationService() );
			services.AddService( typeof( ITypeDiscoveryService ), new TypeDiscoveryService() );
			surface = new DesignSurface( services );
			surface.BeginLoad( typeof( UserControl ) );
			// Mono's UserControl root designer follows the surface's own selection service and
			// takes every selected component for a Control; the host keeps its own selection.
			IServiceContainer container = (IServiceContainer)surface.GetService( typeof( IServiceContainer ) );
			container.RemoveService( typeof( ISelectionService ) );
			container.AddService( typeof( ISelectionService ), new SelectionService() );
		}

		public IDesignerHost Host
		{
			get { return (IDesignerHost)surface.GetService( typeof( IDesignerHost ) ); }
		}

		public ISelectionService Selection
		{
			get { return (ISelectionService)surface.GetService( typeof( ISelectionService ) ); }
		}

		public void Dispose()
		{
			surface.Dispose();
		}

		/// <summary>
		/// Names components after their class and the first free number: dataTableInfoSource1.
		/// </summary>
		class NameCreationService : INameCreationService
		{
			public string CreateName( IContainer container, Type dataType )
			{
				string stem = char.ToLowerInvariant( dataType.Name[0] ) + dataType.Name.Substring( 1 );
				for( int i = 1; ; ++i )
				{
					string name = stem + i.ToString( CultureInfo.InvariantCulture );
					if( container == null || container.Components[name] == null ) return name;
				}
			}

			public bool IsValidName( string name )
			{
				return !string.IsNullOrEmpty( name ) && ( char.IsLetter( name[0] ) || name[0] == '_' )
					&& name.All( c => char.IsLetterOrDigit( c ) || c == '_' );
			}

			public void ValidateName( string name )
			{
				if( !IsValidName( name ) ) throw new ArgumentException( string.Format( "'{0}' is not a valid name", name ) );
			}
		}

		/// <summary>
		/// The selected components, the first being the primary selection.
		/// </summary>
		class SelectionService : ISelectionService
		{
			ArrayList selected = new ArrayList();

			public event EventHandler SelectionChanging;
			public event EventHandler SelectionChanged;

			public object PrimarySelection { get { return selected.Count > 0 ? selected[0] : null; } }
			public int SelectionCount { get { return selected.Count; } }
			public bool GetComponentSelected( object component ) { return selected.Contains( component ); }
			public ICollection GetSelectedComponents() { return selected.ToArray(); }
			public void SetSelectedComponents( ICollection components ) { SetSelectedComponents( components, SelectionTypes.Replace ); }

			/// <summary>
			/// Every kind of selection replaces the current one; nulls are left out.
			/// </summary>
			public void SetSelectedComponents( ICollection components, SelectionTypes selectionType )
			{
				if( SelectionChanging != null ) SelectionChanging( this, EventArgs.Empty );
				selected = new ArrayList( ( components ?? new object[0] ).Cast<object>().Where( c => c != null ).ToArray() );
				if( SelectionChanged != null ) SelectionChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Offers the types of the assemblies loaded in this domain.
		/// </summary>
		class TypeDiscoveryService : ITypeDiscoveryService
		{
			public ICollection GetTypes( Type baseType, bool excludeGlobalTypes )
			{
				ArrayList res = new ArrayList();
				foreach( Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() )
				{
					if( excludeGlobalTypes && assembly.GlobalAssemblyCache ) continue;
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch( ReflectionTypeLoadException e ) { types = e.Types.Where( t => t != null ).ToArray(); }
					foreach( Type t in types )
						if( baseType == null || baseType.IsAssignableFrom( t ) ) res.Add( t );
				}
				return res;
			}
		}

		/// <summary>
		/// A table with one column per CSV header; a column is int, double, bool or DateTime when
		/// every cell parses as one, else string.
		/// </summary>
		public static DataTable ReadCsv( string path )
		{
			string[][] rows = File.ReadAllLines( path ).Where( l => l.Trim().Length > 0 ).Select( l => l.Split( ',' ) ).ToArray();
			DataTable table = new DataTable( Path.GetFileNameWithoutExtension( path ) );
			CultureInfo inv = CultureInfo.InvariantCulture;
			Func<string, object>[] parsers =
			{
				s => int.Parse( s, inv ), s => double.Parse( s, inv ), s => bool.Parse( s ), s => DateTime.Parse( s, inv ), s => s,
			};
			Type[] types = { typeof( int ), typeof( double ), typeof( bool ), typeof( DateTime ), typeof( string ) };
			int[] kinds = new int[rows[0].Length];
			for( int c = 0; c < kinds.Length; ++c )
			{
				while( rows.Skip( 1 ).Any( r => !Parses( parsers[kinds[c]], r[c] ) ) ) ++kinds[c];
				table.Columns.Add( rows[0][c], types[kinds[c]] );
			}
			foreach( string[] row in rows.Skip( 1 ) )
				table.Rows.Add( row.Select( ( cell, c ) => parsers[kinds[c]]( cell ) ).ToArray() );
			return table;
		}

		static bool Parses( Func<string, object> parser, string cell )
		{
			try { parser( cell ); return true; }
			catch( FormatException ) { return false; }
			catch( OverflowException ) { return false; }
		}
	}
}
