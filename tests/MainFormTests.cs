/*
 * Drives MainForm through its controls and checks the rule list and picture left by each edit,
 * selection and button click.
 */
using System.Linq;
using EbnfVisualizer;
using Xunit;

namespace Tests
{
	public class MainFormTests
	{
		[Fact]
		public void TypedGrammar_FillsRuleListAndPicture()
		{
			using (var form = new MainForm())
			{
				// At start the sample grammar is drawn, and it is taller than the two-rule grammar
				// typed next.
				int sampleHeight = form.Picture.Image.Height;

				form.GrammarBox.Text = "Expr = Term { \"+\" Term } .\nTerm = \"x\" | \"(\" Expr \")\" .";

				Assert.Equal(new[] {"Expr", "Term"}, form.RuleList.Items.Cast<string>());
				Assert.True(form.Picture.Image.Height < sampleHeight);
			}
		}

		[Fact]
		public void ChosenRule_StaysOnViewUntilAllRulesAreShownAgain()
		{
			using (var form = new MainForm())
			{
				form.Show();
				form.GrammarBox.Text = "Expr = Term { \"+\" Term } .\nTerm = \"x\" .";
				int allHeight = form.Picture.Image.Height;

				form.RuleList.SelectedItem = "Term";
				int ruleHeight = form.Picture.Image.Height;
				Assert.True(ruleHeight < allHeight);

				// Appending a rule reparses the text; Term stays defined, so FillRules selects it
				// again and the picture still shows Term alone.
				form.GrammarBox.Text += "\nFactor = \"y\" .";
				Assert.Equal("Term", form.RuleList.SelectedItem);
				Assert.Equal(ruleHeight, form.Picture.Image.Height);

				form.AllRulesButton.PerformClick();
				Assert.Null(form.RuleList.SelectedItem);
				// With three rules defined, the full picture is taller than the earlier two-rule
				// one.
				Assert.True(form.Picture.Image.Height > allHeight);
			}
		}
	}
}
