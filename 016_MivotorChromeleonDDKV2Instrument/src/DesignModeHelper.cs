using System.Drawing;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
   #region DesignerMockPicture class
   //------------------------------------------------------------------------------------
   // class DesignerMockPicture
   //------------------------------------------------------------------------------------
   internal class DesignerMockPicture : PictureBox
   {
      #region Constructor

      public DesignerMockPicture() : base()
      {
         // Each instance owns this font, and Dispose releases it.
         m_Font = new Font(FontFamily.GenericSansSerif, 12.0f, FontStyle.Regular);
      }

      #endregion


      #region Properties, Events

      public string HintText { get; set; }

      #endregion


      #region Overrides

      protected override void OnPaint(PaintEventArgs pe)
      {
         base.OnPaint(pe);

         // With no hint set, only the background image is drawn.
         if (!string.IsNullOrEmpty(HintText))
         {
            // The text is drawn after the base paint so it sits on top of the image. WordBreak
            // wraps long hints within the client area.
            TextRenderer.DrawText(pe.Graphics, HintText, m_Font, ClientRectangle, Color.Black, SystemColors.Window,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
         }
      }

      protected override void Dispose(bool disposing)
      {
         // The font is released only on the disposing path, because a finalizer must not touch
         // other managed objects.
         if (disposing == true)
         {
            m_Font.Dispose();
         }
         base.Dispose(disposing);
      }

      #endregion


      #region Members

      private Font m_Font;

      #endregion
   }
   #endregion


   #region DesignModeHelper class
   //------------------------------------------------------------------------------------
   // class DesignModeHelper
   //------------------------------------------------------------------------------------
   /// <summary>
   /// Contains control helper functions for displaying mock control content at design time.
   /// For grid controls, we need the grid lines, but can not show grid content, because then
   /// the import dialog shows up in a read only mode.
   /// Therefore we use a picture box as container, and place a text on a blank picture.
   /// </summary>
   internal static class DesignModeHelper
   {
      /// <summary>
      /// We set the hint to call Init() at design time, because the grid content and columns are unknown here.
      /// </summary>
      public static void ShowDesignModeHintForGrids(Control control, Image bkImage)
      {
         ShowDesignModeHint(control, "Call Init() to configure the grid content.", bkImage);
      }

      /// <summary>
      /// Sets the control content at design mode
      /// </summary>
      public static void ShowDesignModeHint(Control control, string hintText, Image bkImage)
      {
         // Outside design mode nothing is added, so the control is left unchanged at runtime.
         if (IsDesignMode(control))
         {
            // Add a picture box
            DesignerMockPicture mockPicture = new DesignerMockPicture();
            mockPicture.BackColor = SystemColors.Control;
            mockPicture.Dock = DockStyle.Fill;
            mockPicture.Image = bkImage;
            mockPicture.SizeMode = PictureBoxSizeMode.Normal;
            // The control's type name heads the hint so the designer shows which control it
            // belongs to.
            mockPicture.HintText = control.GetType().Name + "\n\r\n\r" + hintText;
            // Dock Fill makes the picture cover the whole client area of the control.
            control.Controls.Add(mockPicture);
         }
      }

      /// <summary>
      /// Sets a label with the hint text as control content at design mode
      /// </summary>
      public static void ShowDesignModeHint(Control control, string hintText)
      {
         if (IsDesignMode(control))
         {
            // Add a Label
            Label mockPicture = new Label();
            mockPicture.AutoSize = false;
            // This keeps the label's own font family and changes only the size to 12 points.
            mockPicture.Font = new Font(mockPicture.Font.FontFamily, 12.0f, FontStyle.Regular);
            mockPicture.TextAlign = ContentAlignment.MiddleCenter;
            mockPicture.BackColor = SystemColors.Window;
            mockPicture.ForeColor = SystemColors.InactiveCaptionText;
            mockPicture.BorderStyle = BorderStyle.FixedSingle;
            mockPicture.Dock = DockStyle.Fill;
            mockPicture.Text = control.GetType().Name + "\n\r" + hintText;
            control.Controls.Add(mockPicture);
         }
      }

      /// <summary>
      /// Indicates whether we are in design mode
      /// </summary>
      public static bool IsDesignMode(Control control)
      {
         // Walks up the parent chain because a child control may have no site of its own while its
         // sited container is in the designer. A null control returns false.
         while (control != null)
         {
            if ((control.Site != null) && (control.Site.DesignMode))
            {
               return true;
            }
            control = control.Parent;
         }

         return false;
      }
   }
   #endregion
}
