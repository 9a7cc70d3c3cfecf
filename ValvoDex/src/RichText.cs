/*
 * Provides a form field for editing formatted text, with two outputs: an in-browser rich editor
 * (toolbar plus editable iframe) for Internet Explorer above version 5 on the listed Windows
 * platforms, and a plain textarea for every other browser or when ForcePlainText is set.
 * OnPreRender emits the shared client script and styles and, when HTML editing is allowed, a
 * submit hook. Render then writes the toolbar, a hidden input and the iframe, which the script
 * fills from that input. The script copies the edited markup back into the hidden input before the
 * post. LoadPostData reads that field, or the textarea, under the same underscored name and raises
 * TextChanged when it differs.
 */
namespace ValvoDex
{
	using System;
	using System.Collections.Specialized;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Every setting lives in ViewState under a key equal to its property name, so values set in
	/// markup or code survive postbacks; a getter returns its default only while the key is unset.
	/// </summary>
	public class RichText : WebControl, IPostBackDataHandler
	{
		#region Properties

		/// <summary>
		/// Holds the edited markup; the getter never returns null, because an unset or null
		/// ViewState entry reads as "".
		/// </summary>
		public string Text
		{
			get 
			{
				if (ViewState["Text"] == null)
				{ return ""; }
				
				// Filtering happens only when reading, so ViewState keeps the stored text as
				// written and every caller, including LoadPostData's comparison and Render, sees
				// the filtered form.
				if (UrlFilter)
				{
					string RemoveThis = Page.Request.ServerVariables["HTTP_HOST"];
					if(Page.Request.ServerVariables["HTTPS"]=="on")
					{
						RemoveThis = "https://"+ RemoveThis;
					}
					else
					{
						RemoveThis = "http://"+ RemoveThis;
					}
		
					// The host is escaped so dots and other characters match literally; IgnoreCase
					// also catches SRC=" and HREF=" written in upper case.
					Regex HostRegex = new Regex("src=\""+Regex.Escape(RemoveThis), RegexOptions.IgnoreCase);
					string Filtered = HostRegex.Replace((String)ViewState["Text"],"src=\"");
					HostRegex = new Regex("href=\""+Regex.Escape(RemoveThis), RegexOptions.IgnoreCase);
					return HostRegex.Replace(Filtered, "href=\"");	
				}
				else
				{return (String)ViewState["Text"];}

			}
			set {ViewState["Text"] = value;}
		}

		/// <summary>
		/// Decides which of the two outputs is used, freshly on each call from the current
		/// request's browser capabilities. All three tests must pass: IE 5.5 reports MajorVersion 5
		/// and is refused, while IE 6 reporting platform WinXP is accepted.
		/// </summary>
		public bool RichBrowser
		{
			get 
			{
				System.Web.HttpBrowserCapabilities Browser = HttpContext.Current.Request.Browser;
				bool IsRich = true;
				if(Browser.MajorVersion <= 5)
				{IsRich = false;}
				if(Browser.Browser != "IE")
				{IsRich = false;}
				if(Browser.Platform != "Win95"
					&& Browser.Platform !="Win98"
					&& Browser.Platform != "WinXP"
					&& Browser.Platform != "Win2000"
					&& Browser.Platform != "WinNT")
				{IsRich = false;}
				return IsRich;
			}
		}

		/// <summary>
		/// When true, forces the textarea output even for a browser that qualifies as rich.
		/// </summary>
		public bool ForcePlainText
		{
			get 
			{
				if (ViewState["ForcePlainText"] == null)
				{ return false; }
				else
				{return (bool)ViewState["ForcePlainText"];}
			}
			set {ViewState["ForcePlainText"] = value;}
		}

		/// <summary>
		/// The default of 100% and the value set here go into the outer table's or textarea's
		/// inline style as Unit.ToString(), for example "100%" or "300px".
		/// </summary>
		public override Unit Width
		{
			get 
			{
				if (ViewState["Width"] == null)
				{ return new Unit("100%"); }
				else
				{return (Unit)ViewState["Width"];}
			}
			set {ViewState["Width"] = value;}
		}

		public override Unit Height
		{
			get 
			{
				if (ViewState["Height"] == null)
				{ return new Unit("300px"); }
				else
				{return (Unit)ViewState["Height"];}
			}
			set {ViewState["Height"] = value;}
		}
		
		/// <summary>
		/// Enables the HTML checkbox, the mode switch and submit scripts, and the live mode check
		/// passed to every toolbar call; when false those calls get the literal false.
		/// </summary>
		public bool AllowHtml
		{
			get 
			{
				if (ViewState["AllowHtml"] == null)
				{ return false; }
				else
				{return (bool)ViewState["AllowHtml"];}
			}
			set {ViewState["AllowHtml"] = value;}
		}

		/// <summary>
		/// Defaults to true, so links back to the current host are made relative unless turned off.
		/// </summary>
		public bool UrlFilter
		{
			get 
			{
				if (ViewState["UrlFilter"] == null)
				{ return true; }
				else
				{return (bool)ViewState["UrlFilter"];}
			}
			set {ViewState["UrlFilter"] = value;}
		}

		/// <summary>
		/// Prefix for every toolbar image, joined directly to names like "cut.gif", so it needs a
		/// trailing slash.
		/// </summary>
		public string IconPath
		{
			get 
			{
				if (ViewState["IconPath"] == null)
				{ return "images/"; }
				else
				{return (string)ViewState["IconPath"];}
			}
			set {ViewState["IconPath"] = value;}
		}

		/// <summary>
		/// Button names in display order; only the names Render knows produce a cell, "divider" can
		/// repeat, and "newrow" closes the current toolbar table and starts another.
		/// </summary>
		public string[] ToolBarButtons
		{
			get 
			{
				if (ViewState["ToolBarButtons"] == null)
				{
					string[] s = {"cut",
									 "copy",
									 "paste",
									 "divider",                                        
									 "bold",
									 "italic",
									 "quote",
									 "divider",                                        
									 "orderedlist",
									 "unorderedlist",
									 "divider",                                        
									 "hyperlink",
									 "image",
									 "divider",
									 "removeformat"};
									return s;
				}
				else
				{return (string[])ViewState["ToolBarButtons"];}
			}
			set {ViewState["ToolBarButtons"] = value;}
		}

		/// <summary>
		/// Raw markup written as-is in place of a "custombuttons" entry in ToolBarButtons; it must
		/// supply its own table cells.
		/// </summary>
		public string CustomButtons
		{
			get 
			{
				if (ViewState["CustomButtons"] == null)
				{ return ""; }
				else
				{return (string)ViewState["CustomButtons"];}
			}
			set {ViewState["CustomButtons"] = value;}
		}

		/// <summary>
		/// Each entry is both the option value passed to the fontname command and the visible
		/// label, so a comma-separated list is sent as one family list.
		/// </summary>
		public string[] Fonts
		{
			get 
			{
				if (ViewState["Fonts"] == null)
				{
					string[] fonts = {"Arial",
										 "Arial Black",
										 "Arial Narrow",
										 "Comic Sans MS",
										 "Courier New",
										 "Tahoma",
										 "Times New Roman",
										 "Verdana",
										 "Verdana, Arial, sans-serif",
										 "Arial, Verdana, sans-serif",
										 "Times New Roman, Courier New, serif",
										 "Courier New, Times New Roman, serif"};
										 return fonts;
				}
				else
				{return (string[])ViewState["Fonts"];}
			}
			set {ViewState["Fonts"] = value;}
		}

		/// <summary>
		/// Parallel to StyleNames by index: entry i is the class applied, and StyleNames[i] is its
		/// label. The style dropdown is built only when both are set and have equal length.
		/// </summary>
		public string[] StyleClasses
		{
			get 
			{
				if (ViewState["StyleClasses"] == null)
				{ return null; }
				else
				{return (string[])ViewState["StyleClasses"];}
			}
			set {ViewState["StyleClasses"] = value;}
		}

		public string[] StyleNames
		{
			get 
			{
				if (ViewState["StyleNames"] == null)
				{ return null; }
				else
				{return (string[])ViewState["StyleNames"];}
			}
			set {ViewState["StyleNames"] = value;}
		}

		/// <summary>
		/// Written as the textarea's class attribute in plain mode; null writes an empty class.
		/// </summary>
		public string PlainTextBoxStyle
		{
			get 
			{
				if (ViewState["PlainTextBoxStyle"] == null)
				{ return null; }
				else
				{return (string)ViewState["PlainTextBoxStyle"];}
			}
			set {ViewState["PlainTextBoxStyle"] = value;}
		}

		/// <summary>
		/// Each name is used both as the cell background and as the forecolor value, so it must be
		/// a color name or value the browser accepts in both places.
		/// </summary>
		public string[] Colors
		{
			get 
			{
				if (ViewState["Colors"] == null)
				{
					string[] colors = {"Black",
										  "Silver",
										  "Gray",
										  "White",
										  "Red",
										  "Orange",
										  "Yellow",
										  "Green",
										  "Blue",
										  "Purple",
										  "Maroon",
										  "Fuchsia",
										  "Lime",
										  "Olive",
										  "Navy",
										  "Teal",
										  "Aqua"};
										  return colors;
				}
				else
				{return (string[])ViewState["Colors"];}
			}
			set {ViewState["Colors"] = value;}
		}

		/// <summary>
		/// Empty means Render uses an inline bevelled style on the toolbar tables instead of a
		/// class.
		/// </summary>
		public string ToolbarCssClass
		{
			get 
			{
				if (ViewState["ToolbarCssClass"] == null)
				{ return ""; }
				else
				{return (string)ViewState["ToolbarCssClass"];}
			}
			set {ViewState["ToolbarCssClass"] = value;}
		}

		/// <summary>
		/// The four button defaults below match class names defined in the style block that
		/// OnPreRender emits; a custom name needs its own stylesheet rule.
		/// </summary>
		public string ToolButtonOverCssClass
		{
			get 
			{
				if (ViewState["ToolButtonOverCssClass"] == null)
				{ return "CRT_bover"; }
				else
				{return (string)ViewState["ToolButtonOverCssClass"];}
			}
			set {ViewState["ToolButtonOverCssClass"] = value;}
		}

		public string ToolButtonOutCssClass
		{
			get 
			{
				if (ViewState["ToolButtonOutCssClass"] == null)
				{ return "CRT_bout"; }
				else
				{return (string)ViewState["ToolButtonOutCssClass"];}
			}
			set {ViewState["ToolButtonOutCssClass"] = value;}
		}

		public string ToolButtonUpCssClass
		{
			get 
			{
				if (ViewState["ToolButtonUpCssClass"] == null)
				{ return "CRT_bup"; }
				else
				{return (string)ViewState["ToolButtonUpCssClass"];}
			}
			set {ViewState["ToolButtonUpCssClass"] = value;}
		}

		public string ToolButtonDownCssClass
		{
			get 
			{
				if (ViewState["ToolButtonDownCssClass"] == null)
				{ return "CRT_bdown"; }
				else
				{return (string)ViewState["ToolButtonDownCssClass"];}
			}
			set {ViewState["ToolButtonDownCssClass"] = value;}
		}

		/// <summary>
		/// Empty falls back to CRT_dropdown for the font, size and style selects.
		/// </summary>
		public string DropDownCssClass
		{
			get 
			{
				if (ViewState["DropDownCssClass"] == null)
				{ return ""; }
				else
				{return (string)ViewState["DropDownCssClass"];}
			}
			set {ViewState["DropDownCssClass"] = value;}
		}

		/// <summary>
		/// This sheet and HtmlStyleSheet are loaded into the iframe as sheets 0 and 1; sheet 1
		/// starts disabled, and the mode switch flips them. An empty path makes the switch set or
		/// clear inline fonts instead.
		/// </summary>
		public string RichStyleSheet
		{
			get 
			{
				if (ViewState["RichStyleSheet"] == null)
				{ return ""; }
				else
				{return (string)ViewState["RichStyleSheet"];}
			}
			set {ViewState["RichStyleSheet"] = value;}
		}

		public string HtmlStyleSheet
		{
			get 
			{
				if (ViewState["HtmlStyleSheet"] == null)
				{ return ""; }
				else
				{return (string)ViewState["HtmlStyleSheet"];}
			}
			set {ViewState["HtmlStyleSheet"] = value;}
		}	

		#endregion

		/// <summary>
		/// Ignores postDataKey and looks up the underscored UniqueID, the name used by both the
		/// hidden input and the textarea. If the field is absent, postdata is null, Equals returns
		/// false, Text is set to null (which then reads back as "") and a change is reported.
		/// </summary>
		public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{

			string strOrig = Text;
			string postdata = postCollection[this.UniqueID.Replace(":","_")];
			// Writes the raw posted value to the page trace on every postback.
			HttpContext.Current.Trace.Write(postdata); 
			if(strOrig.Equals(postdata)==false)
			{
				Text = postdata;
				return true; //text has changed 
			}
			return false; //no change 
		} 


		/// <summary>
		/// Called by the page only after LoadPostData returned true.
		/// </summary>
		public virtual void RaisePostDataChangedEvent()
		{
			OnTextChanged(EventArgs.Empty);
		}


		public event EventHandler TextChanged; 
		/// <summary>
		/// Copies the handler list to nothing; raises TextChanged only when at least one subscriber
		/// is attached.
		/// </summary>
		protected virtual void OnTextChanged(EventArgs e)
		{
			if (TextChanged != null)
				TextChanged(this, e);
		}



		/// <summary>
		/// Script registration must happen here, before rendering; script blocks registered later
		/// in Render would not be emitted.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			// Need this line if we want it to fire when text changes
			Page.RegisterRequiresPostBack(this);
			
			// The plain textarea needs no script, so nothing else is registered for it.
			if (RichBrowser && ForcePlainText == false)
			{
				
				//Register functions
				StringBuilder Functions = new StringBuilder();
				Functions.Append("<!-- The following code is (C)2003, Contoso Labs Inc. and may not be reproduced. http://www.contoso.example -->");
				Functions.Append("\r\n<script language=\"JavaScript\" type=\"text/javascript\">\r\n<!--\r\n");
				// Sets the iframe to design mode, writes the hidden input's value in as its
				// document, then adds both stylesheets, enabling only the rich one.
				Functions.Append("function CRT_Load(_editbox,_hiddenbox,_richstyle,_htmlstyle)\r\n{\r\n");
				Functions.Append("\t_editbox.document.designMode='On';\r\n");
				Functions.Append("\t_editbox.document.open();\r\n\t_editbox.document.write(_hiddenbox.value);\r\n\t_editbox.document.close();\r\n");
				Functions.Append("\t_editbox.document.createStyleSheet(_richstyle);_editbox.document.createStyleSheet(_htmlstyle);_editbox.document.styleSheets[1].disabled = true;\r\n");
				Functions.Append("}\r\n");
				Functions.Append("function CRT_Copy(_editbox,_hiddenbox)\r\n{\r\n");
				// Copies the iframe body's markup into the hidden input; Render wires this to the
				// iframe's blur event, so the field tracks the edits made before focus left the
				// editor.
				Functions.Append("\t_hiddenbox.value = \"\" + _editbox.document.body.innerHTML + \"\";\r\n}\r\n");
				// _check receives the live HTML-mode flag; in HTML mode formatting commands are
				// refused with an alert, because the body then shows markup as text.
				Functions.Append("function CRT_Command(_editbox, _command, _options, _check)\r\n{\r\n");
				Functions.Append("\tif (_check)\r\n\t\t{alert(\"Please uncheck the HTML box\");}\r\n");
				Functions.Append("\telse\r\n\t\t{_editbox.document.execCommand(_command,'',_options);\r\n\t\t_editbox.focus();}\r\n}\r\n");
				Functions.Append("function CRT_Hyperlink(_editbox, _check)\r\n{\r\n");
				Functions.Append("\tif (_check)\r\n\t\t{alert(\"Please uncheck the HTML box\");}\r\n");
				Functions.Append("\telse\r\n\t\t{_editbox.document.execCommand('createlink','1',null);\r\n\t\t_editbox.focus();}\r\n}\r\n");
				// Clears formatting on the selection, then wraps its HTML in a font element
				// carrying the chosen class.
				Functions.Append("function CRT_Style(_editbox, _style, _check)\r\n{\r\n");
				Functions.Append("\tif (_check)\r\n\t\t{alert(\"Please uncheck the HTML box\");}\r\n");
				Functions.Append("\telse{_editbox.focus();\r\n");
				Functions.Append("\t\t_editbox.document.execCommand('removeformat');\r\n");
				Functions.Append("\t\t_editbox.document.execCommand('formatBlock','','normal');\r\n");
				Functions.Append("\t\tvar texttoedit = _editbox.document.selection.createRange();\r\n");
				Functions.Append("\t\tvar originaltext = texttoedit.htmlText;\r\n");
				Functions.Append("\t\ttexttoedit.pasteHTML('<font class=\\'' + _style + '\\'>' + originaltext + '</font>');}\r\n}\r\n");
				// Asks for an image address and pastes an img tag at the selection.
				Functions.Append("function CRT_Image(_editbox, _check)\r\n{\r\n");
				Functions.Append("\tif (_check)\r\n\t\t{alert(\"Please uncheck the HTML box\");}\r\n");
				Functions.Append("\telse{_editbox.focus();\r\n");
				Functions.Append("\t\tvar texttoedit = _editbox.document.selection.createRange();\r\n");
				Functions.Append("\t\tvar originaltext = texttoedit.htmlText;\r\n");
				Functions.Append("\t\tstrURL = prompt(\"Enter the URL of the image you wish to insert:\",\"\");\r\n");
				Functions.Append("\t\ttexttoedit.pasteHTML('<img src=\"' + strURL + '\">');}\r\n}\r\n");
				// CRT_Custom is emitted only when a quote or code button is listed, because only
				// those buttons call it.
				if(Array.IndexOf(ToolBarButtons,"quote")!=-1 || Array.IndexOf(ToolBarButtons,"code")!=-1)
				{
					Functions.Append("function CRT_Custom(_editbox, _open, _close, _check)\r\n{\r\n");
					Functions.Append("\tif (_check)\r\n\t\t{alert(\"Please uncheck the HTML box\");}\r\n");
					Functions.Append("\telse{_editbox.focus();\r\n");
					Functions.Append("\t\tvar texttoedit = _editbox.document.selection.createRange();\r\n");
					Functions.Append("\t\tvar originaltext = texttoedit.htmlText;\r\n");
					Functions.Append("\t\ttexttoedit.pasteHTML(_open + originaltext + _close);}\r\n}\r\n");
				}
				Functions.Append("//-->\r\n</script>\r\n");
				Functions.Append("<style type=\"text/css\">\r\n<!--\r\n");
				// The color-picker cell style is needed only when the color button is listed.
				if(Array.IndexOf(ToolBarButtons,"color")!=-1)
				{Functions.Append("TD.CRT_ColorPicker {height:10px; width:10px; cursor:hand;}\r\n");}
				Functions.Append(".CRT_bover { BORDER-RIGHT: inactivecaption 1px solid; PADDING-RIGHT: 1px; BORDER-TOP: inactivecaption 1px solid; PADDING-LEFT: 1px; PADDING-BOTTOM: 1px; BORDER-LEFT: inactivecaption 1px solid; CURSOR: hand; PADDING-TOP: 1px; BORDER-BOTTOM: inactivecaption 1px solid; BACKGROUND-COLOR: inactivecaptiontext }\r\n");
				Functions.Append(".CRT_bout { BORDER-RIGHT: buttonface 1px solid; PADDING-RIGHT: 1px; BORDER-TOP: buttonface 1px solid; PADDING-LEFT: 1px; PADDING-BOTTOM: 1px; BORDER-LEFT: buttonface 1px solid; CURSOR: hand; PADDING-TOP: 1px; BORDER-BOTTOM: buttonface 1px solid; BACKGROUND-COLOR: buttonface }\r\n");
				Functions.Append(".CRT_bdown { BORDER-RIGHT: inactivecaption 1px solid; PADDING-RIGHT: 0px; BORDER-TOP: inactivecaption 1px solid; PADDING-LEFT: 2px; PADDING-BOTTOM: 0px; BORDER-LEFT: inactivecaption 1px solid; CURSOR: hand; PADDING-TOP: 2px; BORDER-BOTTOM: inactivecaption 1px solid; BACKGROUND-COLOR: inactivecaption }\r\n");
				Functions.Append(".CRT_bup { BORDER-RIGHT: inactivecaption 1px solid; PADDING-RIGHT: 1px; BORDER-TOP: inactivecaption 1px solid; PADDING-LEFT: 1px; PADDING-BOTTOM: 1px; BORDER-LEFT: inactivecaption 1px solid; CURSOR: hand; PADDING-TOP: 1px; BORDER-BOTTOM: inactivecaption 1px solid; BACKGROUND-COLOR: inactivecaptiontext }\r\n");
				Functions.Append(".CRT_dropdown { font-family: Verdana, Arial, Sans-Serif; font-size: 8pt;}\r\n");
				Functions.Append("-->\r\n</style>\r\n");
				// Registration is keyed, so with several editors on a page the block is emitted
				// once, built from the button list of the first editor that registers it.
				Page.RegisterClientScriptBlock("CRTfunctions", Functions.ToString());

				//Register HTML checker
				if (AllowHtml)
				{
					StringBuilder sb = new StringBuilder();
					// Switching on moves body markup into innerText so tags show as text;
					// switching off parses that text back into markup. Each direction swaps the
					// stylesheets or, if that sheet path is empty, sets or clears a monospace 10pt
					// font.
					sb.Append("\r\n<script language=\"JavaScript\" type=\"text/javascript\">\r\n<!--\r\nfunction CRT_ChangeMode(_editbox,_check,_richstyle,_htmlstyle){\r\n" );
					sb.Append("\tif (_check)\r\n\t\t{_editbox.document.body.innerText=_editbox.document.body.innerHTML;\r\n");
					sb.Append("\t\tif (_htmlstyle=='') {\r\n");
					sb.Append("\t\t\t_editbox.document.body.style.fontFamily = 'monospace';\r\n");
					sb.Append("\t\t\t_editbox.document.body.style.fontSize = '10pt';}\r\n");
					sb.Append("\t\telse {_editbox.document.styleSheets[0].disabled = true;\r\n");
					sb.Append("\t\t\t_editbox.document.styleSheets[1].disabled = false;}\r\n\t}\r\n");	
					sb.Append("\telse {_editbox.document.body.innerHTML=_editbox.document.body.innerText;\r\n");
					sb.Append("\t\tif (_richstyle=='') {\r\n");
					sb.Append("\t\t\t_editbox.document.body.style.fontFamily = '';\r\n");
					sb.Append("\t\t\t_editbox.document.body.style.fontSize = '';}\r\n");
					sb.Append("\t\telse {_editbox.document.styleSheets[0].disabled = false;\r\n");
					sb.Append("\t\t\t_editbox.document.styleSheets[1].disabled = true;}\r\n\t}\r\n");	
					sb.Append("\t_editbox.focus();\r\n}\r\n");
					// In HTML mode the body's innerHTML is escaped text, so on submit the raw
					// markup is taken from innerText instead; in rich mode the value left by
					// CRT_Copy stands.
					sb.Append("\r\nfunction CRT_Final(_editbox, _hiddenbox, _check){\r\n");
					sb.Append("\tif (_check)\r\n\t\t{_hiddenbox.value = _editbox.document.body.innerText;}\r\n}\r\n" );
					sb.Append("//-->\r\n</script>\r\n");

					Page.RegisterClientScriptBlock("HTMLswitch", sb.ToString());

					// The submit statement is keyed by this control's ID, so each editor on the
					// page adds its own call. It looks the hidden input up by name in the page's
					// first form.
					Page.RegisterOnSubmitStatement(this.ID + "_submit", "CRT_Final(" + this.UniqueID.Replace(":","_") + "_editbox, document.forms(0)." + 
						this.UniqueID.Replace(":","_") + ", " + this.UniqueID.Replace(":","_") + "_HTMLmode.checked);");
				}
			}
		}

		/// <summary>
		/// Produces one of two outputs, chosen by the same test as OnPreRender so the markup
		/// matches the scripts that were registered.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			//Render code
			if (RichBrowser && ForcePlainText == false)
			{
				//Declare Rich Text variables
				writer.Write("<!-- The following code is (C)2003, Contoso Labs Inc. and may not be reproduced. http://www.contoso.example  -->");
				// Either an inline style or a class attribute, reused for the first toolbar table
				// and for each table started by "newrow".
				string ToolbarClass = "";
				if (ToolbarCssClass == "")
				{
					ToolbarClass = " style=\"BORDER-RIGHT: buttonshadow 1px solid; PADDING-RIGHT: 1px; BORDER-TOP: buttonhighlight 1px solid; PADDING-LEFT: 1px; PADDING-BOTTOM: 1px; BORDER-LEFT: buttonhighlight 1px solid; PADDING-TOP: 1px; BORDER-BOTTOM: buttonshadow 1px solid; BACKGROUND-COLOR: buttonface;\"";
				}
				else
				{
					ToolbarClass = " class=\"" + ToolbarCssClass + "\"";
				}

				// Each button starts in the out class and swaps classes on mouse over, out, down
				// and up.
				string OverCss = "";
				OverCss = OverCss + " onmouseover=\"this.className='" + ToolButtonOverCssClass + "'\"";
				OverCss = OverCss + " class=\"" + ToolButtonOutCssClass + "\" onmouseout=\"this.className='" + ToolButtonOutCssClass + "'\"";
				OverCss = OverCss + " onmousedown=\"this.className='" + ToolButtonDownCssClass + "'\"";
				OverCss = OverCss + " onmouseup=\"this.className='" + ToolButtonUpCssClass + "'\"";

				// A client-side expression evaluated at click time, so each command sees the
				// checkbox's current state. Without AllowHtml no checkbox is rendered and the
				// literal false is used.
				string HTMLmode = this.UniqueID.Replace(":","_") + "_HTMLmode.checked";
				if (AllowHtml == false)
				{HTMLmode = "false";}

				// Builds the markup for each known button that is listed; the loop further down
				// writes them in ToolBarButtons order. Each key is added at most once, so a name
				// listed twice writes the same markup twice.
				StringDictionary ToolbarFunctions = new StringDictionary();
				if(Array.IndexOf(ToolBarButtons,"divider")!=-1)
				{ToolbarFunctions.Add("divider","<td><img src=\"" + IconPath + "divider.gif\" align=\"absMiddle\"></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"newrow")!=-1)
				{ToolbarFunctions.Add("newrow","<td width=\"100%\">&nbsp;</td></tr></table><table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"100%\"" + ToolbarClass + "><tr>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"custombuttons")!=-1)
				{ToolbarFunctions.Add("custombuttons",CustomButtons);}
				if(Array.IndexOf(ToolBarButtons,"cut")!=-1)
				{ToolbarFunctions.Add("cut","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'cut','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "cut.gif\" align=\"absMiddle\" alt=\"Cut\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"copy")!=-1)
				{ToolbarFunctions.Add("copy","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'copy','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "copy.gif\" align=\"absMiddle\" alt=\"Copy\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"paste")!=-1)
				{ToolbarFunctions.Add("paste","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'paste',null,"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "paste.gif\" align=\"absMiddle\" alt=\"Paste\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"undo")!=-1)
				{ToolbarFunctions.Add("undo","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'undo','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "undo.gif\" align=\"absMiddle\" alt=\"Undo\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"redo")!=-1)
				{ToolbarFunctions.Add("redo","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'redo','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "redo.gif\" align=\"absMiddle\" alt=\"Redo\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"bold")!=-1)
				{ToolbarFunctions.Add("bold","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'bold','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "bold.gif\" align=\"absMiddle\" alt=\"Bold\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"italic")!=-1)
				{ToolbarFunctions.Add("italic","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'italic','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "italic.gif\" align=\"absMiddle\" alt=\"Italic\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"underline")!=-1)
				{ToolbarFunctions.Add("underline","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'underline','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "underline.gif\" align=\"absMiddle\" alt=\"Underline\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"quote")!=-1)
				{ToolbarFunctions.Add("quote","<td><div onclick=\"CRT_Custom(" + this.UniqueID.Replace(":","_") + "_editbox, '[quote]','[/quote]',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "quote.gif\" align=\"absMiddle\" alt=\"Quote\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"code")!=-1)
				{ToolbarFunctions.Add("code","<td><div onclick=\"CRT_Custom(" + this.UniqueID.Replace(":","_") + "_editbox, '[code]','[/code]',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "code.gif\" align=\"absMiddle\" alt=\"Code\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"left")!=-1)
				{ToolbarFunctions.Add("left","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'JustifyLeft','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "left.gif\" align=\"absMiddle\" alt=\"Left Justify\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"center")!=-1)
				{ToolbarFunctions.Add("center","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'JustifyCenter','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "center.gif\" align=\"absMiddle\" alt=\"Center\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"right")!=-1)
				{ToolbarFunctions.Add("right","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'JustifyRight','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "right.gif\" align=\"absMiddle\" alt=\"Right Justify\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"orderedlist")!=-1)
				{ToolbarFunctions.Add("orderedlist","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'InsertOrderedList','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "orderedlist.gif\" align=\"absMiddle\" alt=\"Ordered List\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"unorderedlist")!=-1)
				{ToolbarFunctions.Add("unorderedlist","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'InsertUnorderedList','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "unorderedlist.gif\" align=\"absMiddle\" alt=\"UnorderedList\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"indent")!=-1)
				{ToolbarFunctions.Add("indent","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'Indent','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "indent.gif\" align=\"absMiddle\" alt=\"Indent\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"unindent")!=-1)
				{ToolbarFunctions.Add("unindent","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'Outdent','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "unindent.gif\" align=\"absMiddle\" alt=\"Unindent\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"removeformat")!=-1)
				{ToolbarFunctions.Add("removeformat","<td><div onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox, 'removeformat','',"+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "removeformat.gif\" align=\"absMiddle\" alt=\"Remove Formatting\"></div></td>\r\n");}
				// The color button shows a hidden, absolutely positioned grid that hides again
				// when the mouse leaves it.
				if(Array.IndexOf(ToolBarButtons,"color")!=-1)
				{
					StringBuilder ColorTool = new StringBuilder();
					ColorTool.Append("<td><div onclick=\"" + this.UniqueID.Replace(":","_") + "_colorpick.style.visibility='visible';\" " + OverCss + "><img src=\"" + IconPath + "color.gif\" align=\"absMiddle\" alt=\"Text Color\"></div><div id=\"" + this.UniqueID.Replace(":","_") + "_colorpick\" onmouseleave=\"this.style.visibility='hidden'\" style=\"position: absolute; z-index: 100; visibility: hidden; overflow-y: visible;\"><table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" " + OverCss + ">");
					// Rows hold seven cells; i advances only when a color is written, and leftover
					// cells are padded. The 17 default colors give rows of 7, 7 and 3, the last
					// with 4 blank cells; an empty Colors list writes no rows.
					for (int i=0; i<Colors.Length;)
					{
						ColorTool.Append("<tr>\r\n");
						for (int k=0; k<7; k++)
						{
							if (i<Colors.Length)
							{
								ColorTool.Append("<td onclick=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox,'forecolor','" + Colors[i] + "'," + HTMLmode + ")\" bgcolor=\"" + Colors[i] + "\" class=\"CRT_ColorPicker\"><img src=\"" + IconPath + "clearblock.gif\" /></td>\r\n");
								i++;
							}
							else
							{ColorTool.Append("<td><img src=\"" + IconPath + "clearblock.gif\" /></td>\r\n");}
						}
						ColorTool.Append("</tr>\r\n");
					}
					ColorTool.Append("</table></div></td>\r\n");
					ToolbarFunctions.Add("color",ColorTool.ToString());
				}
				if(Array.IndexOf(ToolBarButtons,"hyperlink")!=-1)
				{ToolbarFunctions.Add("hyperlink","<td><div onclick=\"CRT_Hyperlink(" + this.UniqueID.Replace(":","_") + "_editbox, "+ HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "hyperlink.gif\" align=\"absMiddle\" alt=\"Hyperlink\"></div></td>\r\n");}
				if(Array.IndexOf(ToolBarButtons,"image")!=-1)
				{ToolbarFunctions.Add("image","<td><div onclick=\"CRT_Image(" + this.UniqueID.Replace(":","_") + "_editbox," + HTMLmode + ")\" " + OverCss + "><img src=\"" + IconPath + "image.gif\" align=\"absMiddle\" alt=\"Insert Image\"></div>");}
				if(Array.IndexOf(ToolBarButtons,"font")!=-1)
				{
					StringBuilder FontTool = new StringBuilder();
					// After each choice the select resets to its first, placeholder option, so
					// picking the same entry again still fires onchange.
					FontTool.Append("<td><select onchange=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox,'fontname',this[this.selectedIndex].value," + HTMLmode + ");this.selectedIndex=0\" class=\"");
					if (DropDownCssClass!="")
					{FontTool.Append(DropDownCssClass);}
					else
					{FontTool.Append("CRT_dropdown");}
					FontTool.Append("\"><option selected>Font</option>");
					for (int i=0; i<Fonts.Length; i++)
					{
						FontTool.Append("<option value=\"" + Fonts[i] + "\">" + Fonts[i] + "</option>");
					}
					FontTool.Append("</select></td>");
					ToolbarFunctions.Add("font",FontTool.ToString());
				}
				if(Array.IndexOf(ToolBarButtons,"fontsize")!=-1)
				{
					StringBuilder FontSizeTool = new StringBuilder();
					FontSizeTool.Append("<td><select onchange=\"CRT_Command(" + this.UniqueID.Replace(":","_") + "_editbox,'fontsize',this[this.selectedIndex].value," + HTMLmode + ");this.selectedIndex=0\" class=\"");
					if (DropDownCssClass!="")
					{FontSizeTool.Append(DropDownCssClass);}
					else
					{FontSizeTool.Append("CRT_dropdown");}
					FontSizeTool.Append("\"><option selected>Size</option>");
					// Offers sizes 1 through 6; 7 is excluded by the loop bound.
					for (int i=1; i<7; i++)
					{
						FontSizeTool.Append("<option value=\"" + i.ToString() + "\">" + i.ToString() + "</option>");
					}
					FontSizeTool.Append("</select></td>");
					ToolbarFunctions.Add("fontsize",FontSizeTool.ToString());
				}
				// When any condition fails, no "style" entry exists, and a listed "style" button
				// renders nothing.
				if(StyleClasses!=null && StyleNames!=null && Array.IndexOf(ToolBarButtons,"style")!=-1 && StyleClasses.Length==StyleNames.Length)
				{
					StringBuilder StyleTool = new StringBuilder();
					StyleTool.Append("<td><select onchange=\"CRT_Style(" + this.UniqueID.Replace(":","_") + "_editbox,this[this.selectedIndex].value," + HTMLmode + ");this.selectedIndex=0\" class=\"");
					if (DropDownCssClass!="")
					{StyleTool.Append(DropDownCssClass);}
					else
					{StyleTool.Append("CRT_dropdown");}
					StyleTool.Append("\"><option selected>Style</option>");
					for (int i=0; i<StyleClasses.Length; i++)
					{
						StyleTool.Append("<option value=\"" + StyleClasses[i] + "\">" + StyleNames[i] + "</option>");
					}
					StyleTool.Append("</select></td>");
					ToolbarFunctions.Add("style",StyleTool.ToString());
				}

				//Render Rich Text
				if (Text!=null && Text.Trim().Length<1)
				{Text = "";}
				string dimensions = "width:" + Width.ToString() + ";height:" + Height.ToString();
				writer.Write("<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" selectable=\"false\" style=\"" + dimensions + "\">\r\n\t<tr>\r\n\t\t<td>\r\n"); 
				writer.Write("<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"100%\" " + ToolbarClass + "><tr>\r\n");
				// Names with no entry in ToolbarFunctions return null, and writing null outputs
				// nothing, so unknown names are skipped silently.
				for (int i=0; i<ToolBarButtons.Length; i++)
				{writer.Write(ToolbarFunctions[ToolBarButtons[i]]);}
				string HTMLinput = "";
				if (AllowHtml)
				{HTMLinput = "<FONT face=\"Verdana\" size=\"2\"><STRONG>HTML</STRONG></FONT><input name=\"" + this.UniqueID.Replace(":","_") + "_HTMLmode\" id=\"" + this.UniqueID.Replace(":","_") + "_HTMLmode\" onclick=\"CRT_ChangeMode(" + this.UniqueID.Replace(":","_") + "_editbox, this.checked, '" + RichStyleSheet + "', '" + HtmlStyleSheet + "')\" type=\"checkbox\">";}
				writer.Write("<td width=\"100%\" align=\"right\" unselectable=\"on\">&nbsp;" + HTMLinput + "</td></tr></table>");
				writer.Write("\r\n\t\t</td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td height=\"100%\">\r\n");
				// The value is HTML-encoded so quotes and angle brackets stay inside the
				// attribute; the browser decodes it again before CRT_Load reads .value.
				writer.Write("<INPUT type=\"hidden\" name=\"" + this.UniqueID.Replace(":","_") + "\" value=\"" + HttpUtility.HtmlEncode(Text) + "\">\r\n");
				writer.Write("<iframe name=\"" + this.UniqueID.Replace(":","_") + "_editbox\" id=\"" + this.UniqueID.Replace(":","_") + "_editbox\" height=\"100%\" width=\"100%\" onblur=\"CRT_Copy(" + this.UniqueID.Replace(":","_") + "_editbox,document.forms(0)." + this.UniqueID.Replace(":","_") + ");\"></iframe>\r\n");
				writer.Write("\t\t</td>\r\n\t</tr>\r\n</table>\r\n");
				// Runs inline after the iframe and hidden input exist, so CRT_Load can reach both
				// by name as the page loads.
				writer.Write("<script language=\"JavaScript\" type=\"text/javascript\">\r\n<!--\r\nCRT_Load(" + this.UniqueID.Replace(":","_") + "_editbox,document.forms(0)." + this.UniqueID.Replace(":","_") + ",'" + RichStyleSheet + "','" + HtmlStyleSheet + "');\r\n//-->\r\n</script>\r\n");
			}
			else
			{
				// In plain mode the textarea uses the same underscored name as the hidden input,
				// so LoadPostData reads one key whichever output was used.
				string DimensionStyle ="style=\"width:" + Width.ToString() + ";height:" + Height.ToString() + ";\"";
				writer.Write("<TEXTAREA id=\"" + this.UniqueID.Replace(":","_") + "\" name=\"" + this.UniqueID.Replace(":","_") + "\" " + DimensionStyle + " wrap=\"soft\" class=\"" + PlainTextBoxStyle + "\">" + HttpUtility.HtmlEncode(Text) + "</TEXTAREA>");
			}
			
		}
	}
}
