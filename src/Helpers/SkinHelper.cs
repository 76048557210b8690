/*
 * Maps skin names to colors. It gives one swatch color per skin, and placeholder-to-color pairs
 * for the blog and admin styles. GetSkin picks the active skin name from the request cookie, then
 * application state, then a default; HomeController passes that name to GetSkinColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LiteBlog.Common.Entities;
using System.Web;

namespace LiteBlog.Controllers.Helpers
{
	internal class SkinHelper
	{
		/// <summary>
		/// The application-state key that GetSkin reads when the request has no usable skin cookie.
		/// </summary>
		private static readonly string SkinAppVarName = "Skin";
		/// <summary>
		/// The name GetSkin returns when neither the cookie nor the application variable supplies
		/// one.
		/// </summary>
		private static readonly string DefaultSkin = "Green"; 

		/// <summary>
		/// Unlike the variable methods, this one never throws on a bad name. The name is matched
		/// case-sensitively against Skin, and any value that no case handles gives white.
		/// </summary>
		internal static Color GetSkinColor(string skin)
		{
			var skinType = Skin.Green;
			Enum.TryParse(skin, out skinType);

			switch (skinType)
			{
				case Skin.Red:
					return Color.FromArgb(237, 28, 36);
				case Skin.Green:
					return Color.FromArgb(0, 158, 73);
				case Skin.Blue:
					return Color.FromArgb(0, 112, 187);
				case Skin.Gray:
					return Color.FromArgb(128, 128, 128);
			}

			return Color.White;
		}

		internal static List<KeyValuePair<string, string>> GetVariablesForBlog(string skin)
		{
			// Enum.Parse throws for a null or unknown name, so the argument must be a Skin member
			// name or a numeric string.
			var skinType = (Skin)Enum.Parse(typeof(Skin), skin);

			var variables = new List<KeyValuePair<string, string>>();

			switch (skinType)
			{
				case Skin.Red:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#ED1C24"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "yellow"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					variables.Add(new KeyValuePair<string, string>("@@@comment@@@", "#FFF0F5"));
					break;
				case Skin.Green:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#009E49"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "lawngreen"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					variables.Add(new KeyValuePair<string, string>("@@@comment@@@", "#F0FFF0"));
					break;
				case Skin.Blue:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#0070BB"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "lightblue"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					variables.Add(new KeyValuePair<string, string>("@@@comment@@@", "#CAE1FF"));
					break;
				case Skin.Gray:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#808080"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "silver"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					variables.Add(new KeyValuePair<string, string>("@@@comment@@@", "#F5F5DC"));
					break;
				// Reached only by a parsed value that none of the four cases handles, such as a
				// numeric string. It repeats Green's colors but adds no @@@comment@@@ pair.
				default:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#009E49"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "lawngreen"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					break;
			}

			return variables;
		}

		/// <summary>
		/// Same parsing rules as GetVariablesForBlog, but returns six pairs: border, alternate and
		/// dark tokens take the place of comment. The default case here matches Green exactly.
		/// </summary>
		internal static List<KeyValuePair<string, string>> GetVariablesForAdmin(string skin)
		{
			var skinType = (Skin)Enum.Parse(typeof(Skin), skin);

			var variables = new List<KeyValuePair<string, string>>();

			switch (skinType)
			{
				case Skin.Red:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#ED1C24"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "yellow"));
					variables.Add(new KeyValuePair<string, string>("@@@border@@@", "red"));
					variables.Add(new KeyValuePair<string, string>("@@@alternate@@@", "lightcoral"));
					variables.Add(new KeyValuePair<string, string>("@@@dark@@@", "yellow"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					break;
				case Skin.Green:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#009E49"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "lawngreen"));
					variables.Add(new KeyValuePair<string, string>("@@@border@@@", "#44bb44"));
					variables.Add(new KeyValuePair<string, string>("@@@alternate@@@", "lightgreen"));
					variables.Add(new KeyValuePair<string, string>("@@@dark@@@", "green"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					break;
				case Skin.Blue:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#0070BB"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "lightblue"));
					variables.Add(new KeyValuePair<string, string>("@@@border@@@", "blue"));
					variables.Add(new KeyValuePair<string, string>("@@@alternate@@@", "lightblue"));
					variables.Add(new KeyValuePair<string, string>("@@@dark@@@", "navy"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					break;
				case Skin.Gray:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#808080"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "silver"));
					variables.Add(new KeyValuePair<string, string>("@@@border@@@", "darkgray"));
					variables.Add(new KeyValuePair<string, string>("@@@alternate@@@", "lightgray"));
					variables.Add(new KeyValuePair<string, string>("@@@dark@@@", "darkgray"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					break;
				default:
					variables.Add(new KeyValuePair<string, string>("@@@primary@@@", "#009E49"));
					variables.Add(new KeyValuePair<string, string>("@@@hover@@@", "lawngreen"));
					variables.Add(new KeyValuePair<string, string>("@@@border@@@", "#44bb44"));
					variables.Add(new KeyValuePair<string, string>("@@@alternate@@@", "lightgreen"));
					variables.Add(new KeyValuePair<string, string>("@@@dark@@@", "green"));
					variables.Add(new KeyValuePair<string, string>("@@@title@@@", "#2778ec"));
					break;
			}

			return variables;
		}

		/// <summary>
		/// Returns a skin name without checking it against Skin. A cookie can therefore carry any
		/// string, which GetSkinColor tolerates but the variable methods may reject.
		/// </summary>
		internal static string GetSkin()
		{
			string skin = null;
			
			if (HttpContext.Current != null)
			{
				var request = HttpContext.Current.Request;
				if (request != null && request.Cookies != null)
				{
					// The cookie name is a separate literal, although it has the same value as
					// SkinAppVarName.
					var cookie = request.Cookies["Skin"];
					if (cookie != null)
					{
						skin = cookie.Value;
					}
				}
			}

			// An empty cookie value falls through to application state, the same as a missing
			// cookie.
			if (HttpContext.Current != null && string.IsNullOrEmpty(skin))
			{
				skin = (string)HttpContext.Current.Application[SkinAppVarName];
			}

			// Outside a request, where HttpContext.Current is null, the result is always "Green".
			return string.IsNullOrEmpty(skin) ? DefaultSkin : skin;
		}
	}
}
