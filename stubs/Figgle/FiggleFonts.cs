// Stand-in for the Figgle package (not served here): FiggleFonts.Doom.Render hands on to
// Spectre.Console's FigletText, in Spectre's own font, and returns the rendered text.
using Spectre.Console;

namespace Figgle
{
    public static class FiggleFonts
    {
        public static FiggleFont Doom { get; } = new FiggleFont();
    }

    public class FiggleFont
    {
        public string Render(string message)
        {
            var writer = new StringWriter();
            var console = AnsiConsole.Create(new AnsiConsoleSettings
            {
                Ansi = AnsiSupport.No,
                ColorSystem = ColorSystemSupport.NoColors,
                Out = new AnsiConsoleOutput(writer)
            });
            console.Profile.Width = 500;
            console.Write(new FigletText(message));
            return writer.ToString();
        }
    }
}
