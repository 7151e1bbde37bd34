/*
 * Checks EbnfParser through its public results: the rule names in order of definition, the
 * returned image, the Error it keeps, the rule kept on view and the height a title adds. Any
 * failed parse leaves the seven sample rules in Rules and still returns an image.
 */
using System;
using System.Drawing;
using EbnfVisualizer;
using Xunit;

namespace Tests
{
	public class EbnfParserTests
	{
		private static readonly string[] SampleRules = {"Syntax", "Regel", "Ausdruck", "Term", "Faktor", "Literal", "Zeichenkette"};

		[Fact]
		public void Parse_DrawsEveryRuleOfTheGrammar()
		{
			var parser = new EbnfParser();

			Image image = parser.Parse("Expr = Term { \"+\" Term } .\nTerm = Factor [ '*' Term ] .\nFactor = \"x\" | ( \"(\" Expr \")\" ) .");

			Assert.Null(parser.Error);
			Assert.Equal(new[] {"Expr", "Term", "Factor"}, parser.Rules);
			Assert.NotNull(image);
		}

		[Fact]
		public void Parse_AcceptsSemicolonAsRuleEnd()
		{
			var parser = new EbnfParser();

			parser.Parse("A = \"x\" B ;\nB = \"y\" .");

			Assert.Null(parser.Error);
			Assert.Equal(new[] {"A", "B"}, parser.Rules);
		}

		/// <summary>
		/// Positions are zero-based character offsets into the input. For example, 4 is the '+' in
		/// "A = + ." and 10 is the '.' where a closing bracket was expected.
		/// </summary>
		[Theory]
		[InlineData("", typeof(EbnfException), 0, "Keine Grammatik eingegeben! Unterstützte EBNF:")]
		[InlineData("A = + .", typeof(LexicalException), 4, "Unbekanntes Symbol an Position: 4")]
		[InlineData("A \"x\" .", typeof(SyntaxException), 2, "'=' nach Regelbezeichner erwartet an Position: 2")]
		[InlineData("A = \"x\"", typeof(SyntaxException), 6, "'.' oder ';' erwartet an Position: 6")]
		[InlineData("A = ( \"x\" .", typeof(SyntaxException), 10, "')' als Gruppenende erwartet an Position: 10")]
		[InlineData("A = [ \"x\" .", typeof(SyntaxException), 10, "']' als Ende einer optionalen Gruppe erwartet an Position: 10")]
		[InlineData("A = { \"x\" .", typeof(SyntaxException), 10, "'}' als Ende einer Wiederholung erwartet an Position: 10")]
		public void Parse_ReportsTheErrorAndDrawsTheSampleGrammar(string input, Type error, int position, string message)
		{
			var parser = new EbnfParser();

			Assert.NotNull(parser.Parse(input));

			Assert.IsType(error, parser.Error);
			Assert.Equal(position, parser.Error.Position);
			Assert.Equal(message, parser.Error.Message);
			Assert.Equal(SampleRules, parser.Rules);
		}

		[Fact]
		public void Parse_ReportsARuleDefinedTwice()
		{
			var parser = new EbnfParser();

			parser.Parse("A = \"x\" .\nA = \"y\" .");

			// A duplicate rule name comes back as an EbnfException that wraps an
			// ArgumentException, and a later valid parse clears Error again.
			Assert.IsType<EbnfException>(parser.Error);
			Assert.IsType<ArgumentException>(parser.Error.InnerException);
			Assert.Equal(SampleRules, parser.Rules);

			parser.Parse("A = \"x\" .");
			Assert.Null(parser.Error);
		}

		[Fact]
		public void ShowRule_StaysOnViewWhileTheGrammarDefinesIt()
		{
			var parser = new EbnfParser();
			parser.Parse("A = B .\nB = \"x\" .");

			parser.ShowRule("B");
			Assert.Equal("B", parser.CurrentRule);

			// B is still defined, so CurrentRule survives the new grammar and the returned image
			// shows B alone; that is why it is shorter than the full grammar, and ShowAllRules
			// then clears CurrentRule.
			Image kept = parser.Parse("B = \"y\" .\nC = B .");
			Assert.Equal("B", parser.CurrentRule);
			Assert.True(kept.Height < parser.ShowAllRules().Height);
			Assert.Null(parser.CurrentRule);

			parser.ShowRule("C");
			// Once C is no longer defined, reparsing drops it from view and ShowRule returns null
			// for the unknown name.
			parser.Parse("A = \"x\" .");
			Assert.Null(parser.CurrentRule);
			Assert.Null(parser.ShowRule("C"));
		}

		[Fact]
		public void Title_AddsItsCaptionBand()
		{
			var parser = new EbnfParser();
			int height = parser.Parse("A = \"x\" .").Height;

			parser.Title = "Titel";

			// The title adds a caption band of 20 pixels to the image height.
			Assert.Equal(height + 20, parser.ShowAllRules().Height);
		}
	}
}
