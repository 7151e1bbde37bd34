using System;
using System.Xml;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;


#region EBNF Parser & Visualizer
namespace EbnfVisualizer
{
	#region EbnfParser
	/// <summary>
	/// Parser und (semantische) Visualisierung von EBNF-Notation
	/// </summary>
	public class EbnfParser
	{
		#region Lexikalische Einheiten
		/// <summary>
		/// Enumeration der EBNF - Symboltypen
		/// </summary>
		private enum EbnfSymbolType {Operator = 0, Literal, Literal2, WhiteSpace, Identifier};

		/// <summary>
		/// Enthält die regulären Ausdrücke zur Validierung der EBNF-Eingabe
		/// </summary>
		private static readonly Dictionary<EbnfSymbolType, string> SymbolPatterns;

		/// <summary>
		/// Repräsentiert ein EBNF-Symbol
		/// </summary>
		private class EbnfSymbol
		{
			public EbnfSymbol(EbnfSymbolType type, int position, string value)
			{
				Type = type;
				Position = position;
				Value = value;
			}

			public EbnfSymbolType Type		{get; private set;}
			public int			  Position	{get; private set;}
			public string		  Value		{get; private set;}
		};

		/// <summary>
		/// Komplette Liste aller EBNF-Symbole
		/// </summary>
		private readonly List<EbnfSymbol> _symbols = new List<EbnfSymbol>();

		/// <summary>
		/// Index des aktuellen Symbols im internen Tokenstream
		/// </summary>
		private int _currentSymbolIndex;
		#endregion

		#region Semantische Einheiten
		/// <summary>
		/// Einheitsgröße für grafische Darstellung (Pixel)
		/// </summary>
		private const		 int  Unit			 = 10;

		/// <summary>
		/// Standardzeichensatz für grafische Darstellung
		/// </summary>
		private static readonly Font DefaultFont = new Font("Lucida Console", 12, FontStyle.Bold, GraphicsUnit.Pixel);
		
		/// <summary>
		/// Standard-EBNF-Grammatik
		/// </summary>
		/// <remarks>
		/// Enthält deshalb Umlaute, damit zur Laufzeit eventuell falsche Zeichenkodierung
		/// erkannt wird (ANSI vs. UTF-8)
		/// </remarks>
		private const		 string	DefaultString	 = 
@"Syntax     = { Regel } .
Regel      = Identifier ""="" Ausdruck ( ""."" | "";"" ) .
Ausdruck   = Term { ""|"" Term } .
Term       = Faktor { Faktor } .
Faktor     = Zeichenkette
	     | Literal
	     | ""["" Ausdruck ""]""
	     | ""("" Ausdruck "")""
	     | ""{"" Ausdruck ""}"" .
Literal    = ""'"" Zeichenkette ""'""
	     | '""' Zeichenkette '""' .
Zeichenkette = Zeichen { Zeichen } .";


		/// <summary>
		/// (XML) Syntaxbaum der EBNF-Grammatik
		/// </summary>
		private XmlDocument _syntaxTree;

		/// <summary>
		/// Regelstore mit direkter Zuordnung Identifier <--> Graf'sche Darstellung
		/// </summary>
		private readonly Dictionary<string, XmlElement> _ruleBackStore = new Dictionary<string, XmlElement>();

		/// <summary>
		/// Liste aller Identifikatoren
		/// </summary>
		private readonly List<string>					_rules	  	  = new List<string>();

		/// <summary>
		/// Regel der letzten (derzeit) angezeigten Grafik
		/// </summary>
		public  string CurrentRule {get; private set;}
		
		/// <summary>
		/// Liste aller in der EBNF-Grammatik definierten Regeln
		/// </summary>
		public IList<string> Rules
		{
			get {return _rules.AsReadOnly();}
		}

		/// <summary>
		/// Fehler der letzten Analyse (null, falls fehlerfrei)
		/// </summary>
		public EbnfException Error {get; private set;}
		#endregion


		/// <summary>
		/// Statischer Konstruktor - globale Initialisierung
		/// </summary>
		static EbnfParser()
		{
			SymbolPatterns = new Dictionary<EbnfSymbolType, string>
			{
				{EbnfSymbolType.Operator,   @"[={}()|.;[\]]"},
				{EbnfSymbolType.Literal,    @"""[^""]*"""},
				{EbnfSymbolType.Literal2,	@"'[^']*'"},
				{EbnfSymbolType.Identifier, @"[a-zA-Z0-9_-]+"},
				{EbnfSymbolType.WhiteSpace, @"\s+"},
			};
		}

		#region Analysen 
		/// <summary>
		/// Parsen der übergebenen EBNF-Grammatik
		/// </summary>
		/// <param name="input">EBNF-Grammatik</param>
		/// <returns>grafische Darstellung der Grammatik</returns>
		/// <remarks>
		/// Transformiert EBNF-Grammatik in eine Image-Repräsentation
		/// </remarks>
		public Image Parse(string input)
		{
		try
		{
			try
			{
				// no syntax, no lexical -> nothing to tests and to visualize
				if (String.IsNullOrEmpty(input))
					throw new Exception("Keine Grammatik eingegeben! Unterstützte EBNF:");

				LexicalAnalysis(input);
				SyntaxAnalysis();
				Error = null;
				
				// return always image of root node
				return ShowAsAvailable();
			}
			catch (EbnfException)  {throw;}
			catch (Exception ex)   {throw new EbnfException(ex.Message, 0, ex);}
		}

		catch (EbnfException ex)
		{	// store error and show default grammar instead
			Error = ex;   // store error for later titlebar
			LexicalAnalysis(DefaultString);
			SyntaxAnalysis();
			
			// return always image of root node
			return ShowAsAvailable();
		}
		}

		/// <summary>
		/// Lexikalische Analyse der EBNF-Grammatik
		/// </summary>
		/// <param name="input">Zeichenkette der EBNF-Grammatik</param>
		/// <remarks>
		/// Ermittlung von Symbolen anhand einer Mustererkennung<br/>
		/// Vorgehensweise: matching aller definierter Patternausdrücke für die 
		/// übergebene EBNF-Zeichenkette<br/>
		/// Reihenfolge der Symbolabarbeitung ist wichtig, da bspw. das 
		/// Identifizieren von Zeichenketten sonst nicht wie gewünscht funktioniert
		/// </remarks>
		private void LexicalAnalysis(String input)
		{
			int inputLength  = input.Length;
			int patternCount = SymbolPatterns.Count;
			int currentPos   = 0;
				
			_symbols.Clear();

			while (currentPos < inputLength)
			{
				int		 patternNo = 0;
				MatchCollection matches = null;

				// Patterns are tried in enum order (Operator, Literal, Literal2, WhiteSpace,
				// Identifier), so the cast from patternNo to EbnfSymbolType depends on the enum
				// values matching that order; reordering the enum changes which token type wins.
				while (patternNo < patternCount && matches == null)
				{
					string backSubstring = input.Substring(currentPos);
					// The "^" anchor makes each pattern match only at the current position;
					// without it Regex.Matches would find a token further along and the position
					// would advance over unread characters.
					string pattern = "^" + SymbolPatterns[(EbnfSymbolType)patternNo];
					matches = Regex.Matches(backSubstring, pattern);

					if (matches.Count == 0)
					{
						++patternNo;
						matches = null;
					}
				}

				if (matches != null)
				{
					// Whitespace advances the position but is never stored, so the parser only
					// ever sees operators, literals and identifiers.
					if (patternNo != (int)EbnfSymbolType.WhiteSpace)
						_symbols.Add(new EbnfSymbol((EbnfSymbolType)patternNo, currentPos, matches[0].Value));
					
					currentPos += matches[0].Length;

					continue;
				}

				// Reached when no pattern matches at currentPos, for example a character outside
				// the identifier set such as '+'; the position reported is the offset in the whole
				// input.
				throw new LexicalException("Unbekanntes Symbol an Position: " + currentPos, currentPos);
			}
		}

		/// <summary>
		/// Derzeitiges Symbol im internen Tokenstream
		/// </summary>
		private EbnfSymbol CurrentSymbol
		{
			get
			{
				// Past the end of the stream, an empty WhiteSpace symbol is returned instead of
				// throwing, so the parsers see a "" value that ends loops and fails the IsSymbol
				// checks with a usable error position.
				if (_currentSymbolIndex >= _symbols.Count)
				{
					int position = 0;

					if (_currentSymbolIndex > 0)
						position = _symbols[_currentSymbolIndex-1].Position + _symbols[_currentSymbolIndex-1].Value.Length - 1;

					return new EbnfSymbol(EbnfSymbolType.WhiteSpace, position, ""); // just empty whitespace
				}

			return _symbols[_currentSymbolIndex];
			}
		}
		
		/// <summary>
		/// Zeiger auf (das nächste) Symbol im internen Tokenstream
		/// </summary>
		private EbnfSymbol NextSymbol
		{
			get
			{
				if (_currentSymbolIndex >= _symbols.Count)
				{
					int position = 0;

					if (_currentSymbolIndex > 0)
						position = _symbols[_currentSymbolIndex-1].Position + _symbols[_currentSymbolIndex-1].Value.Length - 1;

					return new EbnfSymbol(EbnfSymbolType.WhiteSpace, position, ""); // just empty whitespace
				}

				// Unlike CurrentSymbol, this advances the index, except at the end, where the
				// index stays put and every further call returns the same empty symbol.
				return _symbols[_currentSymbolIndex++];
			}
		}

		/// <summary>
		/// Syntaktische Analyse der zuvor ermittelten EBNF-Symbole
		/// </summary>
		private void SyntaxAnalysis()
		{
			_syntaxTree = new XmlDocument();
			XmlElement envNode = _syntaxTree.CreateElement("Syntax");
			_syntaxTree.AppendChild(envNode);

			_ruleBackStore.Clear();
			_rules.Clear();

			_currentSymbolIndex = 0;
			
			// Every token left over starts a rule, so one that is not an identifier is reported by
			// ParseEbnfRule.
			while (_currentSymbolIndex < _symbols.Count)
			{
				XmlElement rule = ParseEbnfRule(_syntaxTree);
				envNode.AppendChild(rule);

				// quick access for later visualization of certain rules
				// avoiding: restricted call to static CloneNode()
				string ruleName = rule.GetAttribute("name");
				
				if (ruleName != "")
				{
					// Dictionary.Add throws ArgumentException when a rule name is defined twice;
					// inside Parse this becomes an EbnfException and the sample grammar is shown.
					_ruleBackStore.Add(ruleName, rule);
					_rules.Add(ruleName);
				}
			}
		}

		/// <summary>
		/// Analyse des Tokenstreams auf syntaktische Regeln
		/// </summary>
		/// <param name="tree">XML-Dokument des Syntaxbaums</param>
		/// <returns>node mit entsprechen Childs (ABNF in Subgrafen)</returns>
		private XmlElement ParseEbnfRule(XmlDocument tree)
		{
			EbnfSymbol symbol = NextSymbol;

			if (symbol.Type != EbnfSymbolType.Identifier)
				throw new SyntaxException("Bezeichner für Regeldefinition erwartet an Position: " + symbol.Position, symbol.Position);

			XmlElement node = tree.CreateElement("Rule");
			node.SetAttribute("name", symbol.Value);	// id-element.value
			symbol = NextSymbol;

			if (!IsSymbol(symbol, EbnfSymbolType.Operator, "="))
				throw new SyntaxException("'=' nach Regelbezeichner erwartet an Position: " + symbol.Position, symbol.Position);

			// The expression stops at ".", ";", "=", "|", ")", "]", "}" or end of input; the terminator
			// is checked next, so a rule ended by the end of input fails here with "'.' oder ';'
			// erwartet".
			node.AppendChild(ParseEbnfExpression(tree));
			symbol = NextSymbol;

			if (!IsSymbol(symbol, EbnfSymbolType.Operator, ".") && !IsSymbol(symbol, EbnfSymbolType.Operator, ";"))
				throw new SyntaxException("'.' oder ';' erwartet an Position: " + symbol.Position, symbol.Position);

			return node;
		}

		/// <summary>
		/// Analyse des Tokenstreams auf einen gültigen Ausdruck (alternative Terme)
		/// </summary>
		/// <param name="tree">XML-Dokument des Syntaxbaums</param>
		/// <returns>Parent-node mit (abhängig von der TERM-Anzahl) childs</returns>
		// Ausdruck = Term { "|" Term };
		private XmlElement ParseEbnfExpression(XmlDocument tree)
		{
			XmlElement node = tree.CreateElement("Expression");

			node.AppendChild(ParseEbnfTerm(tree));
			EbnfSymbol symbol = CurrentSymbol;
			
			bool bloat = false;

			while (IsSymbol(symbol, EbnfSymbolType.Operator, "|"))
			{
				// Skips the "|" that CurrentSymbol only peeked at.
				++_currentSymbolIndex;

				node.AppendChild(ParseEbnfTerm(tree));
				symbol = CurrentSymbol;

				bloat = true;
			}

			// eg optimize node with only one child
			return bloat ? node : (XmlElement)node.RemoveChild(node.FirstChild);
		}


		/// <summary>
		/// Analyse des Tokenstreams auf einen gültigen Term (alle Faktoren müssen stimmen)
		/// </summary>
		/// <param name="tree"> </param>
		/// <returns>Term-node mit (abhängig von der FAKTOR-Anzahl) childs</returns>
		// Term = Faktor { Faktor };
		private XmlElement ParseEbnfTerm(XmlDocument tree)
		{
			XmlElement node = tree.CreateElement("Term");
			
			node.AppendChild(ParseEbnfFactor(tree));
			EbnfSymbol symbol = CurrentSymbol;

			bool bloat = false;

			// Factors follow until a rule terminator ("." or ";"), "=", "|", a closing bracket or
			// the end of input.
			while (symbol.Value != "" &&
				   symbol.Value != "." && symbol.Value != ";" &&
				   symbol.Value != "=" &&
				   symbol.Value != "|" &&
				   symbol.Value != ")" && symbol.Value != "]" && symbol.Value != "}")
			{
				node.AppendChild(ParseEbnfFactor(tree));
				symbol = CurrentSymbol;

				bloat = true;
			}
			
			// eg optimize node with only one child
			return bloat ? node : (XmlElement)node.RemoveChild(node.FirstChild);
		}

		/// <summary>
		/// Analyse des Tokenstreams auf einen gültigen Faktor
		/// </summary>
		/// <param name="tree"> </param>
		/// <returns>Faktor-Node</returns>
		// Faktor = Zeichenkette | Literal | "[" Ausdruck "]" | "(" Ausdruck ")" | "{" Ausdruck "}";
		private XmlElement ParseEbnfFactor(XmlDocument tree)
		{
			EbnfSymbol symbol = NextSymbol;

			if (symbol.Type == EbnfSymbolType.Identifier)
			{
				XmlElement node = tree.CreateElement("Identifier");
				node.SetAttribute("value", symbol.Value);
				
				return node;
			}

			if (symbol.Type == EbnfSymbolType.Literal || symbol.Type == EbnfSymbolType.Literal2)
			{
				XmlElement node = tree.CreateElement("Terminal");
				node.SetAttribute("value", RemoveQuotes(symbol.Value));
			
				return node;
			}

			if (IsSymbol(symbol, EbnfSymbolType.Operator, "("))
			{
				// A parenthesised group adds no node of its own; its expression goes straight into
				// the parent, since it needs no drawing of its own.
				XmlElement node = ParseEbnfExpression(tree);
				symbol = NextSymbol;

				if (!IsSymbol(symbol, EbnfSymbolType.Operator, ")"))
					throw new SyntaxException("')' als Gruppenende erwartet an Position: " + symbol.Position, symbol.Position);

				return node;
			}

			if (IsSymbol(symbol, EbnfSymbolType.Operator, "["))
			{
				XmlElement node = tree.CreateElement("Option");
				node.AppendChild(ParseEbnfExpression(tree));
				symbol = NextSymbol;

				if (!IsSymbol(symbol, EbnfSymbolType.Operator, "]"))
					throw new SyntaxException("']' als Ende einer optionalen Gruppe erwartet an Position: " + symbol.Position, symbol.Position);

				return node;
			}

			if (IsSymbol(symbol, EbnfSymbolType.Operator, "{"))
			{
				XmlElement node = tree.CreateElement("Loop");
				node.AppendChild(ParseEbnfExpression(tree));
				symbol = NextSymbol;

				if (!IsSymbol(symbol, EbnfSymbolType.Operator, "}"))
					throw new SyntaxException("'}' als Ende einer Wiederholung erwartet an Position: " + symbol.Position, symbol.Position);

				return node;
			}
			
			throw new SyntaxException("Faktor erwartet an Position: " + symbol.Position, symbol.Position);
		}

		/// <summary>
		/// Prüfung, ob derzeitige Symbol vom EbnfSymbolType SYMBOL ist
		/// </summary>
		/// <param name="symbol">aktuelles Symbol</param>
		/// <param name="type">Symboltyp</param>
		/// <param name="value">Symbolwert</param>
		/// <returns>true, falls SYMBOL vom Typ TYPE ist</returns>
		private static bool IsSymbol(EbnfSymbol symbol, EbnfSymbolType type, string value)
		{
			return (symbol.Type == type && symbol.Value == value);
		}
		
		/// <summary>
		/// Entfernt Anführungszeichen am Anfang und am Ende der Zeichenkette
		/// </summary>
		/// <param name="quotedString">Zeichenkette mit Anführungszeichen</param>
		/// <returns>Zeichenkette ohne Anführungszeichen</returns>
		private static string RemoveQuotes(string quotedString)
		{
			// Assumes the value starts and ends with a quote, which the Literal and Literal2
			// patterns guarantee; the string is always at least 2 characters long.
			return quotedString.Substring(1, quotedString.Length-2);
		}
		#endregion

		#region Evaluation & Visualization
		/// <summary>
		/// Semantische Auswertung/Visualisierung eines EBNF-Nodes
		/// </summary>
		/// <param name="node">Syntaxnode, der evaluiert werden soll</param>
		/// <param name="leftToRight">bezieht sich auf spätere grafische Wiedergabe!</param>
		/// <returns>Image des Elements oder null bei unbekanntem Node</returns>
		private Image SemanticEvaluation(XmlElement node, bool leftToRight)
		{
			switch (node.Name)
			{
				case "Identifier": // steht stellvertretend für den Subgrafen dieser Regel!
				case "Terminal":	   return EvaluateFactor(node);
				case "Option":
				case "Loop":	   return EvaluateGroups(node, leftToRight);
				case "Term":	   return EvaluateTerm(node, leftToRight);
				case "Expression": return EvaluateExpression(node, leftToRight);
				case "Syntax":	   return EvaluateRoot(node, leftToRight);
			}

			return null;
		}

		/// <summary>
		/// Semantische Visualisierung des gesamten Syntaxbaumes
		/// </summary>
		/// <param name="node">Syntaxbaum-Node</param>
		/// <param name="leftToRight">Darstellung von links nach rechts</param>
		/// <returns>Image des Syntaxbaums</returns>
		private Bitmap EvaluateRoot(XmlElement node, bool leftToRight)
		{
			// After a failed parse Error stays set while the sample grammar is drawn, so the
			// caption shows the error text in red instead of Title.
			string caption = Error == null ? this.Title : "Fehler: " + Error.Message;
			Brush brushTitle = Error == null ? Brushes.Green : Brushes.Red;
			Pen   penTitle   = Error == null ? Pens.Green    : Pens.Red;

			string[] identifiers = new string[node.ChildNodes.Count];
			Image [] childs  = new Image [node.ChildNodes.Count];
			
			node = (XmlElement)node.FirstChild;
			int childIndex = 0;

			// Abarbeitung aller Regeldefinitionen -> liefert je Regel Name und Image
			while (node != null)
			{
				identifiers[childIndex] = node.GetAttribute("name");
				childs[childIndex] = SemanticEvaluation((XmlElement)node.FirstChild, leftToRight);

				node = (XmlElement)node.NextSibling;
				++childIndex;
			}

			// Ermittlung der Bezeichnerbreite(identifierWidth), der Breite(length) und der Höhe des gesamten Images
			int identifierWidth = 0;
			int length = 0;
			int imageHeight = 50;
			
			for (int i=0;  i<childs.Length;  ++i)
			{
				identifierWidth  = Math.Max(identifierWidth, TextRenderer.MeasureText(identifiers[i], DefaultFont).Width);
				length  = Math.Max(length, childs[i].Width);
				// Each rule takes its own height plus a 20 pixel gap; the base of 50 leaves room
				// for the caption band and margins.
				imageHeight += childs[i].Height+20;		  // 20pixel = margin zwischen Child-Nodes
			}

			// Without a caption the 20 pixel band is dropped, and the rules start at 20 instead of
			// 40.
			if (String.IsNullOrEmpty(caption)) imageHeight -= 20;

			Size captionSize = TextRenderer.MeasureText(caption, DefaultFont);
			// The image is as wide as the widest rule name + diagram + 30, or the caption + 20 if
			// that is wider.
			int imageWidth = Math.Max(length + identifierWidth + 30, captionSize.Width + 20);
			
			Bitmap image = new Bitmap(imageWidth, imageHeight);
			Graphics gfx = CreateGraphics(image);
			
			int verticalOffset = 20;
			
			if (!String.IsNullOrEmpty(caption))
			{
				gfx.DrawString(caption, DefaultFont, brushTitle, 10, (20 - captionSize.Height)/2);
				gfx.DrawLine(penTitle, 0, 20, imageWidth, 20);

				verticalOffset = 40;
			}

			for (int i=0;  i<childs.Length;  ++i)
			{
				gfx.DrawString(identifiers[i], DefaultFont, Brushes.Red, 10, (verticalOffset - EbnfParser.Unit) + (EbnfParser.Unit - captionSize.Height)/2);
				// Every diagram has its entry line at y = Unit, so the lead-in line and end mark
				// are drawn at verticalOffset + Unit.
				gfx.DrawImage(childs[i], identifierWidth + 20, verticalOffset);
				gfx.DrawLine(Pens.Black, EbnfParser.Unit, verticalOffset + EbnfParser.Unit, identifierWidth + 20, verticalOffset + EbnfParser.Unit);
				gfx.DrawLine(Pens.Black, identifierWidth + 20 + childs[i].Width - 1, verticalOffset + EbnfParser.Unit, imageWidth - EbnfParser.Unit, verticalOffset + EbnfParser.Unit);
				gfx.DrawLine(Pens.Black, imageWidth - EbnfParser.Unit, verticalOffset + EbnfParser.Unit/2, imageWidth - EbnfParser.Unit, verticalOffset + EbnfParser.Unit + EbnfParser.Unit/2);
				
				verticalOffset += 20 + childs[i].Height; // 20 = vertical margin einzelner Childs
			}

			foreach (Image child in childs) child.Dispose();

			DrawRoundRect(gfx, 	0, 0, imageWidth-1, imageHeight-1, 5, penTitle);	  // surrounding rectangle
			
			gfx.Dispose();

			return image;
		}

		/// <summary>
		/// Semantische Visualisierung eines Terms (keine oder mehrere Factoren)
		/// </summary>
		/// <param name="node">Syntaxnode Term</param>
		/// <param name="leftToRight">bezieht sich auf spätere grafische Wiedergabe!</param>
		/// <returns>bitmap of aggregated childs (TERM)</returns>
		private Bitmap EvaluateTerm(XmlElement node, bool leftToRight)
		{
			Image[] childs = EvaluateChilds(node, leftToRight);

			// Inside a Loop the return path runs right to left, so factors are drawn in reverse
			// order and arrows point left.
			if (!leftToRight) Array.Reverse(childs);

			// create bitmap with length of all childs and the heighest child
			int length = (childs.Length * EbnfParser.Unit) - EbnfParser.Unit;
			int height = 0;

			foreach (Image image in childs)
			{
				length += image.Width;
				height = Math.Max(height, image.Height);
			}

			Bitmap bitmap = new Bitmap(length, height);
			Graphics gfx  = CreateGraphics(bitmap);
			// A Term always has at least two children, because single-factor terms are unwrapped
			// during parsing, so childs[0] exists.
			gfx.DrawImage(childs[0], 0, 0);

			int offset = childs[0].Width + EbnfParser.Unit;
			
			for (int i=1;  i<childs.Length;  ++i)
			{
				// Connects the end of the previous child to the arrow that points into the next
				// one, along the shared line at y = Unit.
				gfx.DrawLine(Pens.Black, offset - EbnfParser.Unit - 1, EbnfParser.Unit, offset, EbnfParser.Unit);
				EbnfParser.DrawArrow(gfx, offset, EbnfParser.Unit, leftToRight);
				gfx.DrawImage(childs[i], offset, 0);

				offset += childs[i].Width + EbnfParser.Unit;
			}

			foreach (Image child in childs) child.Dispose();
			gfx.Dispose();
			
			// return complete term as bitmap
			return bitmap;
		}

		/// <summary>
		/// Semantische Visualisierung eines Factors (Identifier oder Terminal)
		/// </summary>
		/// <param name="node">Syntaxnode Factor</param>
		/// <returns>bitmap of factor</returns>
		private Bitmap EvaluateFactor(XmlElement node)
		{
			string value = node.GetAttribute("value");
			
			SizeF textSize = TextRenderer.MeasureText(value, DefaultFont);

			float width  = textSize.Width  + 40;
			float height = textSize.Height;
			float boxHeight = 20;

			// The bitmap is always 20 pixels high (boxHeight), not the text height; for text 30
			// pixels wide the box is 70 x 20, with 10 pixel lead-in and lead-out on each side.
			Bitmap bitmap = new Bitmap((int)width, (int)boxHeight);
			Graphics gfx  = CreateGraphics(bitmap);

			if (node.Name != "Terminal")	// Identifier & Rule
			{
				gfx.DrawRectangle(Pens.Black, 10, 0, width-20-1, boxHeight-1);
				gfx.DrawString(value, DefaultFont, Brushes.Red, 20, (boxHeight - height)/2);
			}
			else						// Terminality (rounded surroundig rectangle)
			{
				// A terminal "..." is drawn as plain black text with no frame.
				if (value != "...")
					DrawRoundRect(gfx, 10, 0, width-10-1, boxHeight-1, 5, Pens.Black);

				gfx.DrawString(value, DefaultFont, value != "..." ? Brushes.Blue : Brushes.Black, 20, (boxHeight - height)/2);
			}

			gfx.DrawLine(Pens.Black,  0, Unit,  Unit, Unit);
			gfx.DrawLine(Pens.Black, width-Unit,  Unit, width+1, Unit);

			gfx.Dispose();

			return bitmap;
		}

		/// <summary>
		/// Semantische Visualisierung eines Ausdrucks (ein Term oder mehrere alternative Terme)
		/// </summary>
		/// <param name="node">Syntaxnode Expression</param>
		/// <param name="leftToRight">bezieht sich auf spätere grafische Wiedergabe!</param>
		/// <returns>bitmap of expression</returns>
		private Bitmap EvaluateExpression(XmlElement node, bool leftToRight)
		{
			Image[] childs = EvaluateChilds(node, leftToRight);

			// calculate bitmap size
			int height = (childs.Length - 1) * EbnfParser.Unit;
			int width  = 0;

			foreach (Image image in childs)
			{
				height += image.Height;
				width   = Math.Max(width, image.Width);
			}

			// 30 pixels on each side hold the branch lines and arrows; children are drawn at x =
			// 30.
			width += 60;

			Bitmap bitmap = new Bitmap(width, height);
			Graphics gfx  = CreateGraphics(bitmap);

			int offset = 0;
			int border = 0;

			gfx.DrawLine(Pens.Black,  0, EbnfParser.Unit,  EbnfParser.Unit, EbnfParser.Unit);
			gfx.DrawLine(Pens.Black, width - EbnfParser.Unit,  EbnfParser.Unit, width, EbnfParser.Unit);

			for (int i=0;  i<childs.Length;  ++i)
			{
				gfx.DrawLine(Pens.Black, EbnfParser.Unit, offset + EbnfParser.Unit, width - EbnfParser.Unit, offset + EbnfParser.Unit);
				gfx.DrawImage(childs[i], 30, offset);
				EbnfParser.DrawArrow(gfx, 30, offset + EbnfParser.Unit, leftToRight);
				EbnfParser.DrawArrow(gfx, width - 20 , offset + EbnfParser.Unit, leftToRight);

				// Remembers the entry line of the last alternative so the vertical branch lines
				// end there.
				border  = offset+EbnfParser.Unit;
				offset += childs[i].Height + EbnfParser.Unit;
			}

			foreach (Image child in childs) child.Dispose();

			// Vertical rails on both sides join the entry of the first alternative to the entry of
			// the last.
			gfx.DrawLine(Pens.Black,  EbnfParser.Unit, EbnfParser.Unit,  EbnfParser.Unit,          border);
			gfx.DrawLine(Pens.Black,  width-EbnfParser.Unit, EbnfParser.Unit,  width-EbnfParser.Unit, border);
			
			gfx.Dispose();

			return bitmap;
		}
		
		/// <summary>
		/// Semantische Visualisierung der Option und Loop-Node
		/// </summary>
		/// <param name="node">Syntaxnode Option oder Loop</param>
		/// <param name="leftToRight">bezieht sich auf spätere grafische Wiedergabe!</param>
		/// <returns>bitmap of group</returns>
		private Bitmap EvaluateGroups(XmlElement node, bool leftToRight)
		{
			// A Loop draws its body on the return path, so its content is rendered in the opposite
			// direction.
			if (node.Name == "Loop") leftToRight = !leftToRight;

			Image child = SemanticEvaluation((XmlElement)node.FirstChild, leftToRight);
			int   width  = child.Width + 60;
			int   height = child.Height + 20;

			Bitmap bitmap = new Bitmap(width, height);
			Graphics gfx = CreateGraphics(bitmap);
			// The body sits 20 pixels lower, so its entry line is at y = 30, while the straight
			// bypass runs at y = Unit.
			gfx.DrawImage(child, new Point(30, 20));
			child.Dispose();

			gfx.DrawLine(Pens.Black,  0, Unit,  width, Unit);
			// The bypass arrow in the middle points the outer direction: an Option can be skipped
			// forward, a Loop returns backward beneath.
			DrawArrow(gfx, width/2 + 5, Unit, node.Name=="Loop" ? !leftToRight : leftToRight);
			DrawArrow(gfx, 30, 30, leftToRight);
			DrawArrow(gfx, width - 20, 30, leftToRight);
			
			// --- Spannerahmen ---
			gfx.DrawLine(Pens.Black,  Unit, Unit,  Unit, 30);
			gfx.DrawLine(Pens.Black,  Unit, 30, 20, 30);
			gfx.DrawLine(Pens.Black,  width - Unit, Unit,  width - Unit, 30);
			gfx.DrawLine(Pens.Black,  width - 30 - 1, 30, width - Unit, 30);

			gfx.Dispose();
			
			return bitmap;
		}
		
		/// <summary>
		/// Evaluiert jeden einzelnen Child-Node von NODE im übergebenen LEFTTORIGHT-Modus
		/// </summary>
		/// <param name="node">Node mit beliebig vielen childs</param>
		/// <param name="leftToRight">bezieht sich auf spätere grafische Wiedergabe!</param>
		/// <returns>Array mit je einem Image pro Child</returns>
		private Image[] EvaluateChilds(XmlElement node, bool leftToRight)
		{
			Image[] childs = new Image[node.ChildNodes.Count];

			// All children are assumed to be XmlElements, which holds because the parser creates
			// nothing else.
			node = (XmlElement)node.FirstChild;
			int childIndex = 0;

			while (node != null)
			{
				childs[childIndex] = SemanticEvaluation(node, leftToRight);

				node = (XmlElement)node.NextSibling;
				++childIndex;
			}

			return childs;
		}
		
		/// <summary>
		/// Erstellt ein Gfx-Objekt und überträgt die DEFAULTs aus DC
		/// </summary>
		/// <param name="img">Image, das Graphics-Objekt erzeugt werden soll</param>
		/// <returns>neu instantiiertes Gfx-Object, das den Regeln von DC entspricht</returns>
		private static Graphics CreateGraphics(Image img)
		{
			Graphics gfx = Graphics.FromImage(img);

			// New bitmaps are transparent; clearing to white keeps the background opaque when
			// child images are drawn onto parent images.
			gfx.Clear(Color.White);
			gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			gfx.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			return gfx;
		}
		#endregion
		
		
		#region Utility
		/// <summary>
		/// Zeichnet einen Pfeil nach rechts oder links
		/// </summary>
		/// <param name="g">Graphics-Objekt</param>
		/// <param name="x">x-Position (der Pfeilspitze)</param>
		/// <param name="y">y-Position (Mittelpunkt der rechten Linie)</param>
		/// <param name="leftToRight">Richtung des Pfeils</param>
		private static void DrawArrow(Graphics g, int x, int y, bool leftToRight)
		{
			Point[] arrowHead = leftToRight 
				? new [] {new Point(x - Unit, y - 3), new Point(x, y), new Point(x - Unit, y + 3)}
				: new [] {new Point(x, y - 3), new Point(x - Unit, y), new Point(x, y + 3)};

			g.FillPolygon(Brushes.Black, arrowHead);
		}

		/// <summary>
		/// Zeichnet ein Rechteck mit abgerundeten Ecken
		/// </summary>
		/// <param name="g">Gfx-Object to draw on</param>
		/// <param name="x1">x-left</param>
		/// <param name="y1">y-left</param>
		/// <param name="x2">x-right</param>
		/// <param name="y2">y-right</param>
		/// <param name="r">radius</param>
		/// <param name="pen">zeichenstift für das Rechteck</param>
		private static void DrawRoundRect(Graphics g, float x1, float y1, float x2, float y2, float r, System.Drawing.Pen pen)
		{
			g.DrawLine(pen, x1 + r, y1, x2 - r, y1);
			g.DrawLine(pen, x1 + r, y2, x2 - r, y2);
			g.DrawLine(pen, x1, y1 + r, x1, y2 - r);
			g.DrawLine(pen, x2, y1 + r, x2, y2 - r);

			g.DrawArc(pen, x1               , y1, 2*r, 2*r, 180, 90 );
			g.DrawArc(pen, x2 - (2*r), y1, 2*r, 2*r, 270, 90 );
			g.DrawArc(pen, x1               , y2 - (2*r), 2*r, 2*r,  90, 90 );
			g.DrawArc(pen, x2 - (2*r), y2 - (2*r), 2*r, 2*r,  0, 90 );
		}
		#endregion

		#region Darstellung in der Form
		/// <summary>
		/// Title
		/// </summary>
		public string Title
		{
			get {return _title;}
			// Setting the title redraws the current view, but the image that comes back is freed
			// unseen; the caller has to fetch the image again to see the new caption.
			set {_title = value; ShowAsAvailable().Dispose();}
		}
		private string _title;

		/// <summary>
		/// Zeigt die Grafik an; Quelle ist entweder der komplette oder letzte spezifizierte Syntaxbaum
		/// </summary>
		/// <returns>image of the last (currect) grammar (syntax tree)</returns>
		private Image ShowAsAvailable()
		{
			// A selected rule stays in view after a new parse as long as the new grammar still
			// defines it; otherwise the whole grammar is shown.
			if (!String.IsNullOrEmpty(CurrentRule) && _ruleBackStore.ContainsKey(CurrentRule))
				return ShowRule(CurrentRule);
				
			return ShowAllRules();
		}

		/// <summary>
		/// Zeigt die Grafik der derzeit gültigen EBNF-Grammatikregel
		/// </summary>
		/// <param name="rule">Name der BNF-Grammatik-Regel</param>
		/// <returns>Bild der Grammatik-Regel</returns>
		public Image ShowRule(string rule)
		{
			if (_ruleBackStore.ContainsKey(rule))
			{
				CurrentRule = rule;

				// reduce tree to one branch by copying only root node (RootNode !!! ruleNode)
				XmlElement subroot = (XmlElement)_syntaxTree.DocumentElement.CloneNode(false);
			
				// append only requested subtree to previously far-back-copied "root"
				XmlElement subTree = (XmlElement)_ruleBackStore[rule].CloneNode(true);
				subroot.AppendChild(subTree);

				// evaluate the only-one-rule-into-tree-branch
				return SemanticEvaluation(subroot, true);
			}

			return null;
		}

		/// <summary>
		/// Zeigt die Grafik der derzeit gültigen gesamten EBNF-Grammatik an
		/// </summary>
		/// <returns>Bild der Grammatik</returns>
		public Image ShowAllRules()
		{
			if (_syntaxTree == null)
				return Parse("");

			CurrentRule = null;
			return SemanticEvaluation(_syntaxTree.DocumentElement, true);
		}
        #endregion
    }
	#endregion
}
#endregion
