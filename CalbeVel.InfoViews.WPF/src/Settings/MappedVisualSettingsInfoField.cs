/*
 * Binds a field to an entry in an entity's visual settings. GetValue and SetValue cast the object
 * to BaseInfoViewEntity, cast its VisualSettings to Accessor, and read or write the entry named by
 * MappingName.
 */
using CalbeVel.InfoSources.Base;
using CalbeVel.InfoViews.Base;
using System.ComponentModel;
using System.Data;

namespace CalbeVel.InfoViews.WPF.Settings
{
   internal class MappedVisualSettingsInfoField : MappedInfoField
   {
      public MappedVisualSettingsInfoField()
            : base()
      {
         Init();
      }

      public MappedVisualSettingsInfoField(IContainer container)
         : base (container)
      {
         container.Add(this);
         Init();
      }

      private void Init()
      {
      }
      
      public override object GetValue(object obj)
      {
         // Throws InvalidCastException if obj is not a BaseInfoViewEntity.
         BaseInfoViewEntity ivEntity = (BaseInfoViewEntity)obj;

         Accessor acc = (Accessor)ivEntity.VisualSettings;

         return acc.GetValue(MappingName, false);
      }

      public override void SetValue(object obj, object value)
      {
         BaseInfoViewEntity ivEntity = (BaseInfoViewEntity)obj;

         Accessor acc = (Accessor)ivEntity.VisualSettings;

         acc.SetValue(MappingName, value, true);
      }
   }
}
