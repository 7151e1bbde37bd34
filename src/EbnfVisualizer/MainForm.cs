using System;
using System.Drawing;
using System.Windows.Forms;

namespace EbnfVisualizer
{
	#region MainForm
	/// <summary>
	/// Hauptfenster: Eingabe der EBNF-Grammatik, Regelauswahl und Anzeige der Syntaxdiagramme
	/// </summary>
	public class MainForm : Form
	{
		#region Steuerelemente
		/// <summary>
		/// Parser und Visualisierung der eingegebenen Grammatik
		/// </summary>
		private readonly EbnfParser _parser = new EbnfParser();

		/// <summary>
		/// Eingabe der EBNF-Grammatik
		/// </summary>
		internal readonly TextBox GrammarBox = new TextBox {Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 10)};

		/// <summary>
		/// Eingabe des Titels über den Syntaxdiagrammen
		/// </summary>
		internal readonly TextBox TitleBox = new TextBox {Dock = DockStyle.Top};

		/// <summary>
		/// Liste aller Regeln der Grammatik
		/// </summary>
		internal readonly ListBox RuleList = new ListBox {Dock = DockStyle.Bottom, Height = 150};

		/// <summary>
		/// Zurück zur Anzeige der gesamten Grammatik
		/// </summary>
		internal readonly Button AllRulesButton = new Button {Dock = DockStyle.Bottom, Text = "Alle Regeln anzeigen"};

		/// <summary>
		/// Anzeige der Syntaxdiagramme
		/// </summary>
		internal readonly PictureBox Picture = new PictureBox {SizeMode = PictureBoxSizeMode.AutoSize};
		#endregion

		/// <summary>
		/// Erstellt das Fenster und zeigt die Beispielgrammatik, solange nichts eingegeben ist
		/// </summary>
		public MainForm()
		{
			Text = "EBNF Visualizer";
			Size = new Size(1000, 700);

			Panel picturePanel = new Panel {Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White};
			picturePanel.Controls.Add(Picture);

			Panel inputPanel = new Panel {Dock = DockStyle.Left, Width = 350};
			inputPanel.Controls.Add(GrammarBox);
			inputPanel.Controls.Add(new Label {Dock = DockStyle.Top, Text = "Grammatik:", AutoSize = true});
			inputPanel.Controls.Add(TitleBox);
			inputPanel.Controls.Add(new Label {Dock = DockStyle.Top, Text = "Titel:", AutoSize = true});
			inputPanel.Controls.Add(AllRulesButton);
			inputPanel.Controls.Add(RuleList);

			Controls.Add(picturePanel);
			Controls.Add(new Splitter {Dock = DockStyle.Left});
			Controls.Add(inputPanel);

			GrammarBox.TextChanged += delegate { ShowImage(_parser.Parse(GrammarBox.Text)); FillRules(); };
			TitleBox.TextChanged += delegate { _parser.Title = TitleBox.Text; ShowImage(ShowCurrent()); };
			RuleList.SelectedIndexChanged += OnRuleSelected;
			AllRulesButton.Click += delegate { ShowImage(_parser.ShowAllRules()); RuleList.ClearSelected(); };

			ShowImage(_parser.ShowAllRules());
			FillRules();
		}

		#region Anzeige
		/// <summary>
		/// Zeigt die derzeit gewählte Regel oder, falls keine gewählt ist, die gesamte Grammatik
		/// </summary>
		/// <returns>Bild der Anzeige</returns>
		private Image ShowCurrent()
		{
			return _parser.CurrentRule != null ? _parser.ShowRule(_parser.CurrentRule) : _parser.ShowAllRules();
		}

		/// <summary>
		/// Zeigt das Bild an und gibt das vorherige frei
		/// </summary>
		/// <param name="image">neues Bild des Parsers</param>
		private void ShowImage(Image image)
		{
			Image old = Picture.Image;
			Picture.Image = image;
			old?.Dispose();
		}

		/// <summary>
		/// Füllt die Regelliste neu und markiert die angezeigte Regel
		/// </summary>
		private void FillRules()
		{
			RuleList.BeginUpdate();
			RuleList.Items.Clear();
			foreach (string rule in _parser.Rules)
				RuleList.Items.Add(rule);
			RuleList.SelectedItem = _parser.CurrentRule;
			RuleList.EndUpdate();
		}

		/// <summary>
		/// Zeigt die in der Liste gewählte Regel allein an
		/// </summary>
		private void OnRuleSelected(object sender, EventArgs e)
		{
			string rule = (string)RuleList.SelectedItem;

			// Beim Neufüllen der Liste ist die markierte Regel bereits angezeigt
			if (rule != null && rule != _parser.CurrentRule)
				ShowImage(_parser.ShowRule(rule));
		}
		#endregion
	}
	#endregion
}
