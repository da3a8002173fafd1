using CalbeVel.Core;
using CalbeVel.Core.Helpers;

namespace CalbeVel.InfoViews.Base {
	/// <summary>
	/// El comando de la vista de información
	/// </summary>
	public class InfoViewCommand : BaseInfoViewEntity, IIconedObject {

		private IInfoCommand command;
		private InfoViewSource owner;
		private bool isEnabled = false;

		/// <summary>
		/// The base name comes from the command, so a null command throws before the body runs.
		/// </summary>
		internal InfoViewCommand(InfoViewSource owner, IInfoCommand command) : base(command.GetName(),owner) { this.command = command; this.owner = owner; } 

		internal InfoViewSource Owner => owner;

		/// <summary>
		/// El título del comando
		/// </summary>
		public string Title => command.GetTitle();
		/// <summary>
		/// El orden del comando (para poder expresar un cierto orden a partir de valores)
		/// </summary>
		public int Order => command.GetOrder();
		/// <summary>
		/// Indica si el comando está habilitado
		/// </summary>
		public bool IsEnabled {
			get => isEnabled;
			// The name string must stay equal to the property name, or listeners watching
			// IsEnabled will not match the change. A new command always starts disabled.
			set => this.SetPropertyAndFire("IsEnabled", value, ref isEnabled);
		}
		/// <summary>
		/// El comentario del comando
		/// </summary>
		public string Comment => command.GetComment();

		private CommandCallMethod PreferredCallMethod => command.GetPreferredCallMethod();

		/// <summary>
		/// Ejecuta el comando en la entrada actual
		/// </summary>
		/// <param name="args">Los argumentos de ejecución</param>
		public void Execute(ExecutionArgs args) {
			// The static-call flag is worked out anew on every run from the command's preferred
			// call method, so a change there applies to the next call.
			Owner.ExecuteCommand(command,args, PreferredCallMethod==CommandCallMethod.StaticCall);
		}

		private IImage GetIImage(int hSize, int vSize, bool disabled, bool highlighted) {
			var args = new InfoCommandGetIconArgs { HSize = hSize, VSize = vSize };
			// The icon size passes through unchanged. Only the style depends on the disabled and
			// highlighted flags.
			if (disabled)
				if (highlighted) args.Style = IconStyle.DisabledSelected; else args.Style = IconStyle.Disabled;
			else
				if (highlighted) args.Style = IconStyle.Selected; else args.Style = IconStyle.Normal;
			return command.GetIcon(args);
		}

		/// <summary>
		/// Obtiene la secuencia de stream del icono dada la situacion solicitada
		/// </summary>
		/// <param name="hSize">El tamaño horizontal deseado</param>
		/// <param name="vSize">El tamaño vertical deseado</param>
		/// <param name="disabled">Verdadero si la petición es para un comando desactivado</param>
		/// <param name="highlighted">Verdadero si la petición es para un comando en modo seleccionado</param>
		/// <returns>La secuencia de bytes</returns>
		public System.IO.Stream GetIconStream(int hSize, int vSize, bool disabled, bool highlighted) {
			// The owner's root parent turns the icon into bytes.
			return Owner.RootParent.ExtractIImage(GetIImage(hSize, vSize, disabled, highlighted));
		}
		/// <summary>
		/// Argumentos que puede aportar la aplicación para la ejecución de un comando
		/// </summary>
		public class ExecutionArgs {
			/// <summary>
			/// La entrada actual
			/// </summary>
			public InfoViewEntry CurrentEntry { get; set; }
		}
	}
}
