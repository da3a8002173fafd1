/*
 * Declares the staff source tree in designer form: seven mapped employee fields, three of them in
 * an Employment edit group, a department list nested below that the Dept field refers to by Code,
 * and a raise command.
 */
using System.ComponentModel;
using CalbeVel.InfoSources.Base;

namespace ViewsConsole
{
	public enum Level
	{
		Junior,
		[Description( "Senior staff" )] Senior
	}

	/// <summary>
	/// The source tree as the designer writes it: employees, with departments nested below.
	/// </summary>
	public class StaffInfoSource : ObjectListInfoSource
	{
		public StaffInfoSource()
		{
			InitializeComponent();
		}

		private IContainer components;
		internal ObjectListInfoSource departments;
		internal MappedInfoField nameField, ageField, salaryField, activeField, hiredField, levelField, deptField;
		private MappedInfoField deptCodeField, deptNameField;
		private InfoFieldGroup employmentGroup;
		internal InfoCommand raiseCommand;

		private void InitializeComponent()
		{
			this.components = new Container();
			this.departments = new ObjectListInfoSource( this.components );
			this.deptCodeField = new MappedInfoField( this.components );
			this.deptNameField = new MappedInfoField( this.components );
			this.nameField = new MappedInfoField( this.components );
			this.ageField = new MappedInfoField( this.components );
			this.salaryField = new MappedInfoField( this.components );
			this.activeField = new MappedInfoField( this.components );
			this.hiredField = new MappedInfoField( this.components );
			this.levelField = new MappedInfoField( this.components );
			this.deptField = new MappedInfoField( this.components );
			this.employmentGroup = new InfoFieldGroup( this.components );
			this.raiseCommand = new InfoCommand( this.components );
			// 
			// departments
			// 
			this.departments.Fields.Add( this.deptCodeField );
			this.departments.Fields.Add( this.deptNameField );
			this.departments.Name = "departments";
			this.departments.Title = "Departments";
			this.deptCodeField.DataTypeParams = new StringDataType( "", 3 );
			this.deptCodeField.MappingName = "Code";
			this.deptCodeField.Name = "Code";
			this.deptCodeField.Title = "Code";
			this.deptNameField.DataTypeParams = new StringDataType( "" );
			this.deptNameField.MappingName = "Name";
			this.deptNameField.Name = "Name";
			this.deptNameField.Title = "Department";
			// 
			// fields
			// 
			this.nameField.DataTypeParams = new StringDataType( "", 40 );
			this.nameField.MappingName = "Name";
			this.nameField.Name = "Name";
			this.nameField.Order = 0;
			this.nameField.Title = "Name";
			this.ageField.DataTypeParams = new IntDataType( "N0", 16, 99 );
			this.ageField.MappingName = "Age";
			this.ageField.Name = "Age";
			this.ageField.Order = 1;
			this.ageField.Title = "Age";
			this.salaryField.DataTypeParams = new FloatDataType( "N2", 0, 1000000 );
			this.salaryField.EditGroup = this.employmentGroup;
			this.salaryField.EditGroupOrder = 1;
			this.salaryField.MappingName = "Salary";
			this.salaryField.Name = "Salary";
			this.salaryField.Order = 2;
			this.salaryField.Title = "Salary";
			this.activeField.DataTypeParams = new BoolDataType( "" );
			this.activeField.MappingName = "Active";
			this.activeField.Name = "Active";
			this.activeField.Order = 3;
			this.activeField.Title = "Active";
			this.hiredField.DataTypeParams = new DateTimeDataType( "d" );
			this.hiredField.EditGroup = this.employmentGroup;
			this.hiredField.EditGroupOrder = 0;
			this.hiredField.MappingName = "Hired";
			this.hiredField.Name = "Hired";
			this.hiredField.Order = 4;
			this.hiredField.Title = "Hired";
			this.levelField.DataTypeParams = new EnumDataType( "", typeof( Level ) );
			this.levelField.EditGroup = this.employmentGroup;
			this.levelField.EditGroupOrder = 2;
			this.levelField.MappingName = "Level";
			this.levelField.Name = "Level";
			this.levelField.Order = 5;
			this.levelField.Title = "Level";
			this.deptField.DataTypeParams = new StringDataType( "", 3 );
			this.deptField.MappingName = "Dept";
			this.deptField.Name = "Dept";
			this.deptField.Order = 6;
			this.deptField.ReferencedDisplayFieldName = "Name";
			this.deptField.ReferencedFieldName = "Code";
			this.deptField.ReferencedInfoSource = this.departments;
			this.deptField.Title = "Department";
			// 
			// employmentGroup
			// 
			this.employmentGroup.Name = "employmentGroup";
			this.employmentGroup.Title = "Employment";
			// 
			// raiseCommand
			// 
			this.raiseCommand.DefaultExecutionMessage = "Raising salaries...";
			this.raiseCommand.Name = "raise";
			this.raiseCommand.Title = "Raise salaries by 5%";
			// 
			// StaffInfoSource
			// 
			this.Commands.Add( this.raiseCommand );
			this.FieldGroups.Add( this.employmentGroup );
			this.Fields.Add( this.nameField );
			this.Fields.Add( this.ageField );
			this.Fields.Add( this.salaryField );
			this.Fields.Add( this.activeField );
			this.Fields.Add( this.hiredField );
			this.Fields.Add( this.levelField );
			this.Fields.Add( this.deptField );
			this.Name = "staff";
			this.NestedSources.Add( this.departments );
			this.Title = "Employees";
		}
	}
}
