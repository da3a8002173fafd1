/*
 * Supplies the view tests with a settings accessor over an empty settings database and with
 * platform callbacks that make background work finish before returning. It also provides a fixture
 * that builds the people source with a nested cities source and wraps it in a RootInfoViewSource.
 * The fixture's optional setUp action runs after the City reference is wired but before the view
 * is built, so changes it makes to fields, groups and commands are seen by the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using CalbeVel.Core;
using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;
using CalbeVel.Tests.Sources;

namespace CalbeVel.Tests.Views
{
	/// <summary>
	/// The settings accessor an application supplies.
	/// </summary>
	class TestSettings : BaseAccessor
	{
		/// <summary>
		/// Registers the defaults once for the type: Width 100.0 and Direction Ascending; the
		/// settings tests read these back when no accessor along the chain has its own value.
		/// </summary>
		static TestSettings()
		{
			RegisterProp( "Width", 100.0 );
			RegisterEnumProp( "Direction", ListSortDirection.Ascending );
		}

		public TestSettings( ISettingsDbNode node ) : base( node ) { }
		TestSettings( string name, BaseAccessor parent, ISettingsDbNode node ) : base( name, parent, node ) { }

		/// <summary>
		/// Child accessors are of this same class, so they share the registered properties.
		/// </summary>
		protected override BaseAccessor CreateChildAccessor( string name, ISettingsDbNode node )
		{
			return new TestSettings( name, this, node );
		}

		public static TestSettings Empty()
		{
			// SetEmpty gives a fresh, empty database whose Root the new accessor wraps.
			SettingsDb db = new SettingsDb();
			db.SetEmpty();
			return new TestSettings( db.Root );
		}
	}

	/// <summary>
	/// Platform callbacks that wait for the worker and run main-thread work inline.
	/// </summary>
	class WaitingCallbacks : IInfoViewPlatformCallbacks
	{
		public int BackgroundWorks;

		/// <summary>
		/// Counts each background run and polls every 5 ms until the worker stops, so a command's
		/// effects are visible once Execute returns.
		/// </summary>
		public void DisplayBackgroundWork( BackgroundWorker worker, IExecutionControl exec )
		{
			++BackgroundWorks;
			while( worker.IsBusy ) Thread.Sleep( 5 );
		}

		/// <summary>
		/// Runs the method at once on the calling thread, whatever waitForFinish says.
		/// </summary>
		public void ExecInMainThread( AsyncCallMethod method, bool waitForFinish )
		{
			method();
		}
	}

	public class City
	{
		public string Code { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// People whose City field references a nested source of cities and shows its Name.
	/// </summary>
	class ViewFixture
	{
		public List<Person> People = Fixture.Sample();
		public ObjectListInfoSource Source;
		public RootInfoViewSource View;
		public WaitingCallbacks Callbacks = new WaitingCallbacks();

		public ViewFixture( Action<ObjectListInfoSource> setUp = null )
		{
			Source = Fixture.People( People );
			ObjectListInfoSource cities = new ObjectListInfoSource { Name = "cities" };
			// The codes match the people's Home.City values, so each person resolves to a display
			// name.
			List<City> list = new List<City> { new City { Code = "Oslo", Name = "Oslo, Norway" }, new City { Code = "Rome", Name = "Rome, Italy" } };
			cities.OnGetList += ( s, a ) => a.List = list;
			Fixture.Field( cities, "Code", "Code", new StringDataType( "" ) );
			Fixture.Field( cities, "Name", "Name", new StringDataType( "" ) );
			Source.NestedSources.Add( cities );
			InfoField city = Source.Fields["City"];
			// City values are looked up in cities by Code and shown by that city's Name.
			city.ReferencedInfoSource = cities;
			city.ReferencedFieldName = "Code";
			city.ReferencedDisplayFieldName = "Name";
			if( setUp != null ) setUp( Source );
			View = new RootInfoViewSource( Source, TestSettings.Empty() ) { PlatformCallbacks = Callbacks };
		}

		public InfoViewField Field( string name )
		{
			return View.FieldByName( name );
		}
	}
}
