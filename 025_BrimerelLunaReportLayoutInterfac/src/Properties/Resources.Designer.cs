namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Properties
{
   /// <summary>
   /// Strongly typed resource class for looking up localized strings.
   /// </summary>
   [System.CodeDom.Compiler.GeneratedCode( "System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0" )]
   [System.Diagnostics.DebuggerNonUserCode]
   internal class Resources
   {
      #region Fields

      private static System.Resources.ResourceManager resourceMan;

      private static System.Globalization.CultureInfo resourceCulture;

      #endregion

      #region Constructor

      internal Resources()
      {
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets the cached resource manager used by this class.
      /// </summary>
      [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Advanced )]
      internal static System.Resources.ResourceManager ResourceManager
      {
         get
         {
            if( resourceMan == null )
            {
               resourceMan = new System.Resources.ResourceManager( "Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Properties.Resources", typeof( Resources ).Assembly );
            }
            return resourceMan;
         }
      }

      /// <summary>
      /// Gets or sets the culture used for resource lookups.
      /// </summary>
      [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Advanced )]
      internal static System.Globalization.CultureInfo Culture
      {
         get { return resourceCulture; }
         set { resourceCulture = value; }
      }

      /// <summary>
      /// Gets the display name of the "do not repeat" auto repeat type.
      /// </summary>
      internal static string AutoRepeatType_DoNotRepeat_DisplayName
      {
         get { return ResourceManager.GetString( "AutoRepeatType_DoNotRepeat_DisplayName", resourceCulture ); }
      }

      /// <summary>
      /// Gets the display name of the "repeat channels" auto repeat type.
      /// </summary>
      internal static string AutoRepeatType_RepeatChannels_DisplayName
      {
         get { return ResourceManager.GetString( "AutoRepeatType_RepeatChannels_DisplayName", resourceCulture ); }
      }

      /// <summary>
      /// Gets the display name of the "repeat components" auto repeat type.
      /// </summary>
      internal static string AutoRepeatType_RepeatComponents_DisplayName
      {
         get { return ResourceManager.GetString( "AutoRepeatType_RepeatComponents_DisplayName", resourceCulture ); }
      }

      /// <summary>
      /// Gets the display name of the "repeat injections" auto repeat type.
      /// </summary>
      internal static string AutoRepeatType_RepeatInjections_DisplayName
      {
         get { return ResourceManager.GetString( "AutoRepeatType_RepeatInjections_DisplayName", resourceCulture ); }
      }

      /// <summary>
      /// Gets the display name of the "repeat peaks" auto repeat type.
      /// </summary>
      internal static string AutoRepeatType_RepeatPeaks_DisplayName
      {
         get { return ResourceManager.GetString( "AutoRepeatType_RepeatPeaks_DisplayName", resourceCulture ); }
      }

      #endregion
   }
}
