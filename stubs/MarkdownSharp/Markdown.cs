// Stand-in for MarkdownSharp: only the members ShapeChef calls, handing on to Markdig.
using Markdig;

namespace MarkdownSharp
{
    public class Markdown
    {
        public bool AutoHyperlink { get; set; }

        public string Transform(string text)
        {
            var builder = new MarkdownPipelineBuilder();
            if (AutoHyperlink)
                builder.UseAutoLinks();
            return Markdig.Markdown.ToHtml(text ?? "", builder.Build());
        }
    }
}
