using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Lantevex.QuataTor.Common.Utilities
{
	/// <summary>
	/// Provides a template processor.
	/// </summary>
	public class TemplateEngine
	{
		private string template = string.Empty;
		private Dictionary<string, string> replacementValues =
			new Dictionary<string, string>();

		public TemplateEngine(string template)
		{
			this.template = template;
		}

		/// <summary>
		/// Gets the regular expression that matches parts to be replaced.
		/// </summary>
		private static readonly Regex templateVariableRegex =
			new Regex(@"<%\s*([^ ]+?)\s*%>", RegexOptions.Compiled);

		/// <summary>
		/// Gets the converted text using the replacment values.
		/// </summary>
		public string Text
		{
			get
			{
				return this.Replace();
			}
		}

		/// <summary>
		/// Assigns the replacement value for the specified variable.
		/// If the value already exists, the existing value is overwritten.
		/// </summary>
		/// <param name="name">The name of the template variable.</param>
		/// <param name="value">The replacement value.</param>
		public void SetValue(string name, string value)
		{
			if (this.replacementValues.ContainsKey(name))
			{
				this.replacementValues[name] = value;
			}
			else
			{
				this.replacementValues.Add(name, value);
			}
		}

		/// <summary>
		/// Substitutes marked parts of the template.
		/// </summary>
		private string Replace()
		{
			return TemplateEngine.templateVariableRegex.Replace(
				this.template,
				delegate(Match match)
				{
					string replacement;
					if (this.replacementValues.TryGetValue(
						match.Groups[1].Value, out replacement))
					{
						return replacement;
					}
					else
					{
						return match.Value;
					}
				});
		}
	}
}
