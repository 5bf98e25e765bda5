/*
 * Sets up a custom MudBlazor theme: fixed layout sizes, a light color palette and the type scale
 * for every text style. Each setting is a get-only expression-bodied property that returns a
 * constant. The constructor reads these once and copies them into the base theme's
 * LayoutProperties, PaletteLight and Typography. To change the theme, edit the constant a property
 * returns. Adding a new property has no effect unless the constructor also copies it into the base
 * theme.
 */
using MudBlazor;
using MudBlazor.Utilities;

namespace PrilaTo.Core.Razor.Themes
{
    /// <summary>
    /// Theme whose values are fixed when it is built; to use it, pass an instance to a MudBlazor
    /// theme provider.
    /// </summary>
    public class MinesTheme : MudTheme
    {
        /// <summary>
        /// CSS length strings copied into LayoutProperties by the constructor; they must stay valid
        /// CSS units such as px.
        /// </summary>
        public string AppbarHeight => "65px";
        public string DrawerWidthLeft => "300px";
        
        public string DefaultBorderRadius => "8px";
        
        /// <summary>
        /// Hex color strings used for the brand colors of PaletteLight.
        /// </summary>
        public string PrimaryColor => "#099AD9";
        public string SecondaryColor => "#49A078";
        public string TertiaryColor => "#1F2421";

        public string TextPrimaryColor => "#060707";
        public string PrimaryContrastText => "#F7F8F8";
        public string SecondaryContrastText => "#F7F8F8";
        
        /// <summary>
        /// The app bar uses the same value as TertiaryColor, so the bar matches the tertiary
        /// accent.
        /// </summary>
        public string BackgroundColor => "#efefef";
        public string SurfaceColor => "#F7F8F8";
        public string AppbarBackgroundColor => "#1F2421";

        /// <summary>
        /// Status colors and their contrast text, copied into the palette's Info, Success, Warning
        /// and Error slots.
        /// </summary>
        public string InfoColor => "#07a4fc";
        public string InfoContrastText => "#060707";
        public string SuccessColor => "#3aa91e";

        public string WarningColor => "#ffd333";
        public string WarningContrastText => "#daaf13";

        public string ErrorColor => "#df4949";

        /// <summary>
        /// Each get builds a new array, so every typography entry that reads it gets its own
        /// instance and not a shared one.
        /// </summary>
        public string[] FontFamilyDefault => new[] {"inter"};
        public string[] FontFamilyHeadings => new[] {"inter"};
        
        

        
        //Body1, Standard-Textgröße
        public string DefaultFontSize => "1rem";
        public string DefaultFontWeight => "500";
        
        /// <summary>
        /// The heading sizes follow a 1.125 ratio: H6 1.125, H5 1.125² ≈ 1.266, H4 ≈ 1.424, H3 ≈
        /// 1.602, H2 ≈ 1.802, H1 1.125⁶ ≈ 2.027rem. To keep the steps even, update all six
        /// together.
        /// </summary>
        public string H1FontSize => "2.027rem"; 
        public string H1FontWeight => "700";

        public string H2FontSize => "1.802rem"; 
        public string H2FontWeight => "700";

        public string H3FontSize => "1.602rem"; 
        public string H3FontWeight => "700";

        public string H4FontSize => "1.424rem"; 
        public string H4FontWeight => "700";

        public string H5FontSize => "1.266rem"; 
        public string H5FontWeight => "700";

        public string H6FontSize => "1.125rem"; 
        public string H6FontWeight => "700";

        public string Body1FontSize => "1.00rem"; 
        public string Body1FontWeight => "500";

        public string Body2FontSize => "0.839rem"; 
        public string Body2FontWeight => "500";

        /// <summary>
        /// 0.79rem is 1/1.125² and ButtonFontSize 0.889rem is 1/1.125, which puts them below the
        /// 1rem body size on the same ratio.
        /// </summary>
        public string Subtitle1FontSize => "0.79rem"; 
        public string Subtitle1FontWeight => "400";
        
        public string Subtitle2FontSize => "1rem"; 
        public string Subtitle2FontWeight => "500";
        
        public string CaptionFontSize => "1rem"; 
        public string CaptionFontWeight => "400";

        public string ButtonFontSize => "0.889rem"; 
        public string ButtonFontWeight => "500";
        
        public string OverlineFontSize => "1rem"; 
        public string OverlineFontWeight => "400";
        
        
        
        

        /// <summary>
        /// Copies the constant properties into the base MudTheme. It only reads other members of
        /// this class, so the order of the statements does not matter.
        /// </summary>
        public MinesTheme()
        {
            // Eigene Design-Variablen
            this.LayoutProperties.AppbarHeight = AppbarHeight;
            this.LayoutProperties.DrawerWidthLeft = DrawerWidthLeft;
            this.LayoutProperties.DefaultBorderRadius = DefaultBorderRadius;

            // Replaces the whole light palette. Any palette member not set here keeps the
            // PaletteLight default. Surface is built through a MudColor from the hex string, and
            // the other colors are assigned as strings.
            PaletteLight = new PaletteLight
            {
                Primary = PrimaryColor,
                PrimaryContrastText = PrimaryContrastText,
                
                Secondary = SecondaryColor,
                SecondaryContrastText = SecondaryContrastText,
                
                Tertiary = TertiaryColor,
                
                TextPrimary =  TextPrimaryColor,
                
                Background = BackgroundColor,
                Surface = new MudColor(SurfaceColor),
                AppbarBackground = AppbarBackgroundColor,
                
                Success = SuccessColor,
                Warning = WarningColor,
                Error = ErrorColor,
                
                Info = InfoColor,
                InfoContrastText = InfoContrastText
            };

            // Heading styles H1 to H6 use FontFamilyHeadings. Body, subtitle, caption, button and
            // overline styles use FontFamilyDefault.
            Typography.Default.FontFamily = FontFamilyDefault;
            Typography.Default.FontSize = DefaultFontSize;
            Typography.Default.FontWeight = DefaultFontWeight;
            
            
            Typography.H1.FontFamily = FontFamilyHeadings;
            Typography.H1.FontSize = H1FontSize;
            Typography.H1.FontWeight = H1FontWeight;
            
            Typography.H2.FontFamily = FontFamilyHeadings;
            Typography.H2.FontSize = H2FontSize;
            Typography.H2.FontWeight = H2FontWeight;
            
            Typography.H3.FontFamily = FontFamilyHeadings;
            Typography.H3.FontSize = H3FontSize;
            Typography.H3.FontWeight = H3FontWeight;
            
            Typography.H4.FontFamily = FontFamilyHeadings;
            Typography.H4.FontSize = H4FontSize;
            Typography.H4.FontWeight = H4FontWeight;
            
            Typography.H5.FontFamily = FontFamilyHeadings;
            Typography.H5.FontSize = H5FontSize;
            Typography.H5.FontWeight = H5FontWeight;
            
            Typography.H6.FontFamily = FontFamilyHeadings;
            Typography.H6.FontSize = H6FontSize;
            Typography.H6.FontWeight = H6FontWeight;
            
            Typography.Body1.FontFamily = FontFamilyDefault;
            Typography.Body1.FontSize = Body1FontSize;
            Typography.Body1.FontWeight = Body1FontWeight;
            
            Typography.Body2.FontFamily = FontFamilyDefault;
            Typography.Body2.FontSize = Body2FontSize;
            Typography.Body2.FontWeight = Body2FontWeight;
             
            Typography.Subtitle1.FontFamily = FontFamilyDefault;
            Typography.Subtitle1.FontSize = Subtitle1FontSize;
            Typography.Subtitle1.FontWeight = Subtitle1FontWeight;
             
            Typography.Subtitle2.FontFamily = FontFamilyDefault;
            Typography.Subtitle2.FontSize = Subtitle2FontSize;
            Typography.Subtitle2.FontWeight = Subtitle2FontWeight;
             
            Typography.Caption.FontFamily = FontFamilyDefault;
            Typography.Caption.FontSize = CaptionFontSize;
            Typography.Caption.FontWeight = CaptionFontWeight;
             
            Typography.Button.FontFamily = FontFamilyDefault;
            Typography.Button.FontSize = ButtonFontSize;
            Typography.Button.FontWeight = ButtonFontWeight;

            Typography.Overline.FontFamily = FontFamilyDefault;
            Typography.Overline.FontSize = OverlineFontSize;
            Typography.Overline.FontWeight = OverlineFontWeight;


        }



    }
}
