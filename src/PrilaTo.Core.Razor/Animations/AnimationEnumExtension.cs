namespace PrilaTo.Core.Razor.Animations;

/// <summary>
/// Attribute values are the enum member names lowercased, words joined by hyphens as the icon element
/// reads them (LoopOnHover becomes "loop-on-hover"), so renaming a member changes the markup.
/// </summary>
public static class AnimationEnumExtension
    {
        public static string ToAttributeValue(this AnimationTrigger trigger)
        {
            // Convert enum to lowercase, a hyphen before each later word
            return System.Text.RegularExpressions.Regex.Replace(trigger.ToString(), "(?<!^)([A-Z])", "-$1").ToLowerInvariant();
        }

        public static string ToAttributeValue(this LoadingMethod loading)
        {
            return loading.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// For example StrokeThickness.Bold becomes "bold".
        /// </summary>
        public static string ToAttributeValue(this StrokeThickness stroke)
        {
            return stroke.ToString().ToLowerInvariant();
        }
        
        public static string ToAttributeValue(this AnimationEvent animationEvent)
        {
            return animationEvent.ToString().ToLowerInvariant();
        }
        
    }
