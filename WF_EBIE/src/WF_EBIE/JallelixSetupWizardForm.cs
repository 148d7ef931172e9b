/*
 * Runs a two-page setup dialog that fills the shared JallelixConf.Configuration object and saves
 * it to file. ShouldRun decides whether the dialog opens at all. The constructor lists connector
 * DLLs, builds both pages once and then swaps them inside pageHost, starting on the mode tiles or,
 * for a valid requested mode, directly on the settings page. Each time the settings page is shown,
 * LoadValues reads the saved configuration and queries companies and warehouses through SqlHelper,
 * while handlers on the format, company, export and warehouse checks keep dependent controls in
 * step. Save runs ValidateWizard, then ApplyWizardSettings writes every field and calls SaveToFile
 * before the form closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;

namespace WF_EBIE
{
    /// <summary>
    /// Its public surface is ShouldRun, IsConfigurationMissing and the constructor; results are
    /// written into JallelixConf.Configuration rather than returned, and DialogResult tells OK from
    /// Cancel.
    /// </summary>
    public class JallelixSetupWizardForm : XtraForm
    {
        /// <summary>
        /// Mode numbers are stored in ConfigurationWizardMode and in each tile's Tag; ModePrestige
        /// also serves as the variant-count threshold, so 3 means both the Prestige mode and three
        /// tiles.
        /// </summary>
        private const int ModeStart = 1;
        private const int ModeBusiness = 2;
        private const int ModePrestige = 3;

        /// <summary>
        /// Filled once in the constructor before BuildUi, because BuildConfigPage copies it into
        /// the format combo; a DLL added while the form is open is not offered.
        /// </summary>
        private readonly List<string> installedConnectors;
        /// <summary>
        /// After construction this holds only an available mode or null, and a non-null value hides
        /// Back on the settings page.
        /// </summary>
        private readonly int? requestedMode;

        /// <summary>
        /// All controls are created in code by BuildUi and its helpers; these fields keep the ones
        /// that are later read, moved or toggled.
        /// </summary>
        private PanelControl headerPanel;
        private PanelControl pageHost;
        private PanelControl choicePage;
        private PanelControl configPage;
        private PanelControl productPanel;
        private GroupControl rangeGroup;
        private GroupControl optionsGroup;
        private SimpleButton btnBack;
        private SimpleButton btnNext;
        private SimpleButton btnFinish;
        private SimpleButton btnCancel;
        private FlowLayoutPanel footerButtons;
        private PictureEdit headerIcon;
        private LabelControl lblTitle;
        private LabelControl lblModeTitle;
        private LabelControl lblModeDescription;
        private LabelControl lblProfileCaption;
        private LabelControl lblConnectorLabel;
        private LabelControl lblFormatDescription;
        private LabelControl lblServerLabel;
        private LabelControl lblDatabaseLabel;
        private LabelControl lblCompanyLabel;
        private LabelControl lblWarehouseLabel;
        private LabelControl lblProductCaption;
        private LabelControl lblProductFieldLabel;
        private LabelControl lblProductValueLabel;
        private LabelControl lblProductMethodLabel;
        private TextEdit txtServer;
        private TextEdit txtDatabase;
        private LookUpEdit cmbCompany;
        private LookUpEdit cmbWarehouse;
        private ComboBoxEdit cmbConnector;
        private ComboBoxEdit cmbProductField;
        private TextEdit txtProductValue;
        private ComboBoxEdit cmbProductMethod;
        private CheckEdit checkAutoExport;
        private CheckEdit checkAutoImport;
        private CheckEdit checkAllStores;
        private CheckEdit checkUseUnifiedWarehouseSelection;
        /// <summary>
        /// Multi-warehouse picker shown only while unified selection is active; its item values are
        /// warehouse symbols.
        /// </summary>
        private CheckedComboBoxEdit cmbWarehouseSelection;
        private CheckEdit checkUseAlternativeStoreSymbol;
        private TextEdit txtAlternativeStoreSymbol;
        private CheckEdit checkAllProducers;
        private CheckEdit checkCompetition;
        private FlowLayoutPanel messagesPanel;
        /// <summary>
        /// Holds the per-message checks currently in messagesPanel; RefreshMessageKinds clears and
        /// refills both together, and validation and saving read the ticked kinds from here.
        /// </summary>
        private readonly List<CheckEdit> messageChecks = new List<CheckEdit>();
        /// <summary>
        /// Null means companies were never queried; an empty table after a failed query stops
        /// LoadCompanies from trying again.
        /// </summary>
        private DataTable companiesTable;
        /// <summary>
        /// Replaced on every successful company reload and read by SelectWarehouseBySymbol and
        /// PopulateWizardWarehouseSelection.
        /// </summary>
        private DataTable warehousesTable;
        private System.Windows.Forms.ToolTip wizardToolTip;
        /// <summary>
        /// Null whenever no connector is chosen or its features could not be read; the warehouse
        /// helpers then treat the multi-warehouse options as unavailable.
        /// </summary>
        private JALLELIX.Common.Types.ConnectorFeatures currentWizardConnectorFeatures;
        /// <summary>
        /// 0 for the tile page and 1 for the settings page; FinishWizard uses it to decide between
        /// moving on and saving.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// Current mode, set from the requested mode, from a tile's Tag, or to Start by default;
        /// LoadValues, the layout and saving all branch on it.
        /// </summary>
        private int selectedMode;

        public JallelixSetupWizardForm(int? requestedMode)
        {
            // A requested mode that is out of range, or Prestige when that variant is not enabled,
            // is dropped to null so the wizard opens on the choice page instead of a mode the user
            // could not pick.
            this.requestedMode = IsRequestedModeAvailable(requestedMode) ? requestedMode : null;
            // Must come before BuildUi, since the format combo items are copied from this list
            // while the settings page is built.
            installedConnectors = LoadInstalledConnectors();
            // Runs before BuildUi because the header icon position is computed from ClientSize,
            // e.g. 960 minus 70 puts it at 890.
            InitializeComponent();
            BuildUi();
            // Both pages exist before either is shown, so ShowConfigPage can load values into
            // their controls right away.
            if (this.requestedMode.HasValue)
            {
                selectedMode = this.requestedMode.Value;
                ShowConfigPage();
            }
            else
            {
                selectedMode = ModeStart;
                ShowChoicePage();
            }
            // Before the form is shown every footer button reads as hidden, so the footer is
            // measured again once the form is on screen.
            Shown += (s, e) => UpdateFooterButtonsWidth();
        }

        /// <summary>
        /// Decides whether the wizard opens at all. The global switch wins over everything; an
        /// explicit Start or Business request always opens it, Prestige only when that variant is
        /// enabled, and with no usable request it opens only when a required setting is blank.
        /// </summary>
        public static bool ShouldRun(int? requestedMode)
        {
            // The global switch is checked first, so with it off not even an explicit mode request
            // opens the form.
            if (!JallelixConf.Configuration.ConfigurationWizardEnabled)
            {
                return false;
            }

            if (requestedMode == ModeStart || requestedMode == ModeBusiness)
            {
                return true;
            }

            if (requestedMode == ModePrestige)
            {
                // A Prestige request returns false when fewer than three variants are configured,
                // without falling back to the missing-configuration check.
                return IsPrestigeWizardAvailable();
            }

            // This also covers a requested mode outside 1 to 3, which falls through to the
            // missing-configuration check.
            return IsConfigurationMissing();
        }

        private static bool IsRequestedModeAvailable(int? requestedMode)
        {
            if (!requestedMode.HasValue)
            {
                return false;
            }

            // For example 4 gives false, and 3 gives false when the configured variant count is
            // below 3.
            return requestedMode.Value == ModeStart ||
                   requestedMode.Value == ModeBusiness ||
                   (requestedMode.Value == ModePrestige && IsPrestigeWizardAvailable());
        }

        private static bool IsPrestigeWizardAvailable()
        {
            // Prestige is offered only when the variant count reaches 3, which
            // GetWizardVariantCount returns only for a configured count of 3 or more.
            return GetWizardVariantCount() >= ModePrestige;
        }

        private static int GetWizardVariantCount()
        {
            // Any configured variant count below 3 collapses to 2, so only the values 2 and 3 ever
            // reach the choice page; e.g. 0, 1 or -5 all give 2 columns, while 3, 4 or 10 give 3.
            return JallelixConf.Configuration.ConfigurationWizardVariantCount < ModePrestige ? 2 : ModePrestige;
        }

        /// <summary>
        /// Any one of the five required values being null, empty or whitespace counts as missing,
        /// and ShouldRun uses that to decide whether to open the wizard unprompted.
        /// </summary>
        public static bool IsConfigurationMissing()
        {
            JallelixConf configuration = JallelixConf.Configuration;
            // Only these five values are tested; server, database and the product method can be
            // blank without the wizard reopening on its own.
            return string.IsNullOrWhiteSpace(configuration.ConnectorVersion) ||
                   string.IsNullOrWhiteSpace(configuration.CompanyName) ||
                   string.IsNullOrWhiteSpace(configuration.StoreSymbol) ||
                   string.IsNullOrWhiteSpace(configuration.ProductFieldIdent) ||
                   string.IsNullOrWhiteSpace(configuration.ValueIdentProducts);
        }

        /// <summary>
        /// Sets only window-level properties; every control is created afterwards in BuildUi.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new Size(960, 720);
            MinimumSize = new Size(920, 700);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Kreator konfiguracji WAPRO Jallelix";
            FormBorderStyle = FormBorderStyle.Sizable;
            IconOptions.Icon = LoadApplicationIcon();
            ResumeLayout(false);
        }

        private void BuildUi()
        {
            // The same light background is reused for pageHost and both pages, so swapping pages
            // shows no change of colour.
            BackColor = Color.FromArgb(245, 247, 250);

            // Dark band at the top holding the title and the icon; its fixed 76 px height is what
            // the fill-docked page area gives up.
            headerPanel = new PanelControl
            {
                BorderStyle = BorderStyles.NoBorder,
                Dock = DockStyle.Top,
                Height = 76,
                Appearance = { BackColor = Color.FromArgb(31, 41, 55), Options = { UseBackColor = true } }
            };
            Controls.Add(headerPanel);

            // The helper adds the label to headerPanel, so it can only be called after the panel
            // exists.
            lblTitle = CreateHeaderLabel("WAPRO Jallelix", 22, FontStyle.Bold, 20);
            // Anchored top-right with Left taken from the initial client width, so it keeps 30 px
            // from the right edge (890 plus 40 wide in a 960 px client) while the window is
            // resized.
            headerIcon = new PictureEdit
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Left = ClientSize.Width - 70,
                Top = 14,
                Width = 40,
                Height = 40
            };
            headerIcon.Properties.BorderStyle = BorderStyles.NoBorder;
            headerIcon.Properties.ShowCameraMenuItem = CameraMenuItemVisibility.Auto;
            headerIcon.Properties.SizeMode = PictureSizeMode.Squeeze;
            // A second icon is loaded and converted to a bitmap, because the picture editor shows
            // an image rather than an Icon.
            headerIcon.EditValue = LoadApplicationIcon().ToBitmap();
            headerPanel.Controls.Add(headerIcon);

            pageHost = new PanelControl
            {
                BorderStyle = BorderStyles.NoBorder,
                Dock = DockStyle.Fill,
                Padding = new Padding(18, 14, 18, 12),
                Appearance = { BackColor = BackColor, Options = { UseBackColor = true } }
            };
            Controls.Add(pageHost);
            // Docked last, so the page fills the room the header leaves.
            pageHost.BringToFront();

            // Added after pageHost was moved to the front of the z-order, so it docks before the
            // fill panel and the page area also ends above the footer.
            PanelControl footerPanel = new PanelControl
            {
                BorderStyle = BorderStyles.NoBorder,
                Dock = DockStyle.Bottom,
                Height = 56,
                Padding = new Padding(18, 10, 50, 10),
                Appearance = { BackColor = Color.White, Options = { UseBackColor = true } }
            };
            Controls.Add(footerPanel);

            // DialogResult.Cancel lets this button close the form with Cancel when it is shown as
            // a dialog, with no handler; the other footer buttons use None so a click never closes
            // the form by itself.
            btnCancel = CreateButton("Anuluj", DialogResult.Cancel);
            btnCancel.Width = 104;
            btnCancel.Dock = DockStyle.Left;
            footerPanel.Controls.Add(btnCancel);

            // Docked right, so its width decides where the buttons start; UpdateFooterButtonsWidth
            // shrinks it to the visible buttons so they stay flush right, and 380 is only the
            // starting width.
            footerButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Right,
                Width = 380,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(0),
                BackColor = Color.White
            };
            footerPanel.Controls.Add(footerButtons);

            btnBack = CreateButton("Wstecz", DialogResult.None);
            btnBack.Width = 104;
            btnBack.Margin = new Padding(0, 0, 8, 0);
            // Back always returns to the tile page; ShowConfigPage hides it when the form was
            // opened for a requested mode.
            btnBack.Click += (s, e) => ShowChoicePage();
            footerButtons.Controls.Add(btnBack);

            btnNext = CreateButton("Dalej", DialogResult.None);
            btnNext.Width = 104;
            btnNext.Margin = new Padding(0, 0, 8, 0);
            // Next would open the settings page for the current mode; both Show methods set it
            // hidden.
            btnNext.Click += (s, e) => ShowConfigPage();
            footerButtons.Controls.Add(btnNext);

            btnFinish = CreateButton("Zapisz", DialogResult.None);
            btnFinish.Width = 120;
            btnFinish.Margin = new Padding(0);
            // Saving goes only through FinishWizard; with DialogResult None a click cannot close
            // the form before validation passes.
            btnFinish.Click += (s, e) => FinishWizard();
            footerButtons.Controls.Add(btnFinish);

            // Both pages are built once here and later swapped in and out of pageHost, so every
            // control field is set before the first Show call.
            BuildChoicePage();
            BuildConfigPage();
        }

        /// <summary>
        /// White Segoe UI label at a fixed left of 28; size, style and top come from the caller,
        /// and the label is both added to headerPanel and returned.
        /// </summary>
        private LabelControl CreateHeaderLabel(string text, int size, FontStyle style, int top)
        {
            LabelControl label = new LabelControl
            {
                Text = text,
                Left = 28,
                Top = top
            };
            label.Appearance.ForeColor = Color.White;
            label.Appearance.Font = new Font("Segoe UI", size, style);
            label.Appearance.Options.UseForeColor = true;
            label.Appearance.Options.UseFont = true;
            headerPanel.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Prefers an icon file next to the application, then the icon associated with the running
        /// executable, then the stock application icon, so a missing file still yields an icon.
        /// </summary>
        private Icon LoadApplicationIcon()
        {
            string appIconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "waproebi.ico");
            if (File.Exists(appIconPath))
            {
                return new Icon(appIconPath);
            }

            return Icon.ExtractAssociatedIcon(Application.ExecutablePath) ?? SystemIcons.Application;
        }

        /// <summary>
        /// Every wizard button starts at 110 by 36 px in 9 pt Segoe UI; callers override Width and,
        /// on the tiles, Height and position.
        /// </summary>
        private SimpleButton CreateButton(string text, DialogResult dialogResult)
        {
            SimpleButton button = new SimpleButton
            {
                Text = text,
                Width = 110,
                Height = 36,
                DialogResult = dialogResult
            };
            button.Appearance.Font = new Font("Segoe UI", 9, FontStyle.Regular);
            button.Appearance.Options.UseFont = true;
            return button;
        }

        private void BuildChoicePage()
        {
            // The 56 px top padding affects only docked children, so the fill-docked tile table
            // starts below the title, which is placed absolutely at Top 6.
            choicePage = new PanelControl
            {
                BorderStyle = BorderStyles.NoBorder,
                Dock = DockStyle.Fill,
                Padding = new Padding(0, 56, 0, 0),
                Appearance = { BackColor = BackColor, Options = { UseBackColor = true } }
            };

            LabelControl title = CreatePageTitle("Wybierz sposób pracy");
            choicePage.Controls.Add(title);

            // Read from configuration when the page is built, so a change to the variant count
            // takes effect only for a newly created form.
            int variantCount = GetWizardVariantCount();
            bool allowPrestige = variantCount >= ModePrestige;

            // One equal column per variant: two columns get 50% each, three get about 33.3% each.
            TableLayoutPanel tilesLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = variantCount,
                RowCount = 1
            };
            for (int i = 0; i < variantCount; i++)
            {
                tilesLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / variantCount));
            }
            choicePage.Controls.Add(tilesLayout);

            // Tiles are added in mode order and fill the columns left to right; with three tiles
            // the compact flag shrinks fonts and offsets and the shorter texts are used.
            tilesLayout.Controls.Add(CreateModeTile(ModeStart, "Wapro Jallelix Start", "Mikro Agent Jallelix",
                allowPrestige
                    ? "Szybkie uruchomienie dla codziennej pracy z WAPRO Mag.\r\n\r\nKreator prowadzi przez firmę, magazyn, kryterium produktów oraz proste komunikaty: artykuły i stany.\r\n\r\nDobry wybór dla małego zakresu bez zaawansowanego wdrożenia."
                    : "Start to szybkie uruchomienie Jallelix dla codziennej pracy z WAPRO Mag.\r\n\r\nLekki agent integracyjny pozwala zacząć od małego zakresu i rozbudowywać wymianę bez zaawansowanego wdrożenia.\r\n\r\nW kreatorze wybierasz firmę, magazyn, kryterium produktów do raportowania, zamówienia i konkretne komunikaty: artykuły, stany.",
                allowPrestige));
            tilesLayout.Controls.Add(CreateModeTile(ModeBusiness, "Wapro Jallelix Biznes", "Standardowe raportowanie",
                allowPrestige
                    ? "Raportowanie dla producenta według wybranego formatu.\r\n\r\nWybierasz format, firmę, magazyn i kryterium produktów, a komunikaty wynikają z definicji formatu.\r\n\r\nDobre dla powtarzalnej wymiany danych w jednej bazie."
                    : "Biznes to uporządkowane raportowanie dla producenta według wybranego formatu.\r\n\r\nGotowy profil sprawdza się tam, gdzie potrzebna jest powtarzalna, kompletna wymiana danych bez ręcznego składania zakresu.\r\n\r\nW kreatorze wybierasz format, firmę, magazyn i kryterium produktów, a komunikaty oraz szczegóły pozostają zgodne z definicją formatu.",
                allowPrestige));

            // The Prestige tile is added only when three columns were created, so the table never
            // receives a tile without a column.
            if (allowPrestige)
            {
                tilesLayout.Controls.Add(CreateModeTile(ModePrestige, "Wapro Jallelix Prestiż", "Raportowanie globalne",
                    "Konfiguracja raportów dla wielu baz i firm.\r\n\r\nWariant opiera się na skrypcie konfiguracji globalnej oraz insertach startowych raportów.\r\n\r\nDla instalacji, w których Jallelix zbiera dane z wielu baz i przygotowuje raporty zbiorcze.",
                    true));
            }
        }

        /// <summary>
        /// Returns the label without adding it, so each caller places it on its own page.
        /// </summary>
        private LabelControl CreatePageTitle(string text)
        {
            LabelControl title = new LabelControl
            {
                Text = text,
                Left = 4,
                Top = 6
            };
            title.Appearance.Font = new Font("Segoe UI", 18, FontStyle.Bold);
            title.Appearance.ForeColor = Color.FromArgb(17, 24, 39);
            title.Appearance.Options.UseFont = true;
            title.Appearance.Options.UseForeColor = true;
            return title;
        }

        /// <summary>
        /// Same as the full overload with compact off, which uses the larger fonts and offsets.
        /// </summary>
        private Control CreateModeTile(int mode, string title, string subtitle, string description)
        {
            return CreateModeTile(mode, title, subtitle, description, false);
        }

        private Control CreateModeTile(int mode, string title, string subtitle, string description, bool compact)
        {
            // The mode is stored in the tile's Tag as well as on its button; ModeTile_Click reads
            // it from the button only.
            PanelControl tile = new PanelControl
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(0, 0, 18, 0),
                Padding = new Padding(20),
                BorderStyle = BorderStyles.Simple,
                Appearance = { BackColor = Color.White, Options = { UseBackColor = true } },
                Tag = mode
            };

            // Compact values move each element up a little: title at 22 instead of 24, subtitle at
            // 64 instead of 70, description at 96 instead of 104.
            LabelControl titleLabel = new LabelControl
            {
                Text = title,
                Left = 20,
                Top = compact ? 22 : 24
            };
            titleLabel.Appearance.Font = new Font("Segoe UI", compact ? 13.5F : 16, FontStyle.Bold);
            titleLabel.Appearance.ForeColor = Color.FromArgb(17, 24, 39);
            titleLabel.Appearance.Options.UseFont = true;
            titleLabel.Appearance.Options.UseForeColor = true;
            tile.Controls.Add(titleLabel);

            LabelControl subtitleLabel = new LabelControl
            {
                Text = subtitle,
                Left = 22,
                Top = compact ? 64 : 70
            };
            subtitleLabel.Appearance.Font = new Font("Segoe UI", compact ? 9F : 10, FontStyle.Bold);
            subtitleLabel.Appearance.ForeColor = Color.FromArgb(37, 99, 235);
            subtitleLabel.Appearance.Options.UseFont = true;
            subtitleLabel.Appearance.Options.UseForeColor = true;
            tile.Controls.Add(subtitleLabel);

            // Anchored on all sides and word-wrapped so the text follows the tile; the Resize
            // handler below also sets its size directly.
            LabelControl descriptionLabel = new LabelControl
            {
                Left = 20,
                Top = compact ? 96 : 104,
                Width = 355,
                Height = 250,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Text = description,
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };
            descriptionLabel.Appearance.Font = new Font("Segoe UI", compact ? 8.3F : 9);
            descriptionLabel.Appearance.ForeColor = Color.FromArgb(55, 65, 81);
            descriptionLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            descriptionLabel.Appearance.Options.UseFont = true;
            descriptionLabel.Appearance.Options.UseForeColor = true;
            descriptionLabel.Appearance.Options.UseTextOptions = true;
            tile.Controls.Add(descriptionLabel);

            // Tag carries the mode to ModeTile_Click; the initial Top and Width are replaced by
            // the Resize handler whenever the tile is resized.
            SimpleButton selectButton = CreateButton("Wybierz", DialogResult.None);
            selectButton.Left = 20;
            selectButton.Top = compact ? 370 : 374;
            selectButton.Width = 340;
            selectButton.Height = 34;
            selectButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            selectButton.Tag = mode;
            selectButton.Click += ModeTile_Click;
            tile.Controls.Add(selectButton);

            // The tile resizes its children by hand, with minimums so text and the button stay
            // usable on a small window, e.g. a 300 px tall tile puts the button at 248.
            tile.Resize += (s, e) =>
            {
                // Width example: a 300 px wide client gives 260, while 250 px gives 210, raised to
                // the 240 minimum; the button uses the same margin with a 160 minimum.
                descriptionLabel.Width = Math.Max(240, tile.ClientSize.Width - 40);
                // Height example: a 400 px tall client gives 230, while 250 px gives 80, raised to
                // the 120 minimum.
                descriptionLabel.Height = Math.Max(120, tile.ClientSize.Height - 170);
                selectButton.Top = Math.Max(132, tile.ClientSize.Height - 52);
                selectButton.Width = Math.Max(160, tile.ClientSize.Width - 40);
            };

            return tile;
        }

        private void ModeTile_Click(object sender, EventArgs e)
        {
            // Any control whose Tag holds an int can choose a mode; without one the previous
            // selectedMode is kept and the settings page still opens.
            Control button = sender as Control;
            if (button != null && button.Tag is int)
            {
                selectedMode = (int)button.Tag;
            }

            ShowConfigPage();
        }

        private void BuildConfigPage()
        {
            // Built once with fixed coordinates; LoadValues later shows, hides and moves parts of
            // it according to the mode.
            configPage = new PanelControl
            {
                BorderStyle = BorderStyles.NoBorder,
                Dock = DockStyle.Fill,
                AutoScroll = false,
                Appearance = { BackColor = BackColor, Options = { UseBackColor = true } }
            };

            // Starts empty and gets its text from GetModeTitle in LoadValues each time the page is
            // shown.
            lblModeTitle = CreatePageTitle(string.Empty);
            configPage.Controls.Add(lblModeTitle);

            // LoadValues sets its text, but the label is created hidden and nothing here shows it.
            lblModeDescription = new LabelControl
            {
                Left = 6,
                Top = 32
            };
            lblModeDescription.Appearance.Font = new Font("Segoe UI", 9);
            lblModeDescription.Appearance.ForeColor = Color.FromArgb(75, 85, 99);
            lblModeDescription.Appearance.Options.UseFont = true;
            lblModeDescription.Appearance.Options.UseForeColor = true;
            lblModeDescription.Visible = false;
            configPage.Controls.Add(lblModeDescription);

            // First white section: connection, format and company rows in two columns at x 32 and
            // 464, each 390 px wide.
            PanelControl connectionPanel = CreateSectionPanel(6, 50, 886, 250);
            configPage.Controls.Add(connectionPanel);

            AddSectionCaption(connectionPanel, "Połączenie", 12);
            // AddTopLabel puts the label exactly at y 42, just above its editor at 64.
            lblServerLabel = AddTopLabel(connectionPanel, "Serwer SQL", 32, 42);
            // Server and database are read-only displays of configuration values;
            // ApplyWizardSettings does not write them back.
            txtServer = CreateTextEdit(connectionPanel, 32, 64, 390, true);
            lblDatabaseLabel = AddTopLabel(connectionPanel, "Baza WAPRO Mag", 464, 42);
            txtDatabase = CreateTextEdit(connectionPanel, 464, 64, 390, true);
            lblProfileCaption = AddSectionCaption(connectionPanel, "Profil raportowania", 102);
            lblConnectorLabel = AddTopLabel(connectionPanel, "Format", 32, 132);
            // CreateComboEdit sets a default left and width for a one-column layout, so both are
            // overwritten to fit the left column.
            cmbConnector = CreateComboEdit(connectionPanel, 154);
            cmbConnector.Left = 32;
            cmbConnector.Width = 390;
            // Items are the installed connector names; the combo also accepts typed text, and
            // whatever text it holds is what validation and saving use.
            cmbConnector.Properties.Items.AddRange(installedConnectors.Cast<object>().ToArray());
            // Order matters: features must be loaded before ApplyWarehouseSelectionUi reads them,
            // while the description and message checks depend only on the combo text.
            cmbConnector.SelectedIndexChanged += (s, e) =>
            {
                UpdateFormatDescription();
                RefreshMessageKinds();
                LoadWizardConnectorFeatures();
                ApplyWarehouseSelectionUi();
            };
            // Sits beside the format combo and grows downward with wrapped text;
            // UpdateFormatDescription fills it from the combo text.
            lblFormatDescription = new LabelControl
            {
                Left = 464,
                Top = 154,
                Width = 390,
                Height = 44,
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };
            lblFormatDescription.Appearance.Font = new Font("Segoe UI", 8.5F);
            lblFormatDescription.Appearance.ForeColor = Color.FromArgb(75, 85, 99);
            lblFormatDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblFormatDescription.Appearance.Options.UseFont = true;
            lblFormatDescription.Appearance.Options.UseForeColor = true;
            lblFormatDescription.Appearance.Options.UseTextOptions = true;
            connectionPanel.Controls.Add(lblFormatDescription);

            lblCompanyLabel = AddTopLabel(connectionPanel, "Firma", 32, 202);
            // Changing the company reloads its warehouses, which also clears the warehouse choice
            // and rebuilds the multi-warehouse list.
            cmbCompany = CreateLookUpEdit(connectionPanel, 32, 224, 390);
            cmbCompany.Properties.NullText = "Wybierz firmę";
            cmbCompany.EditValueChanged += (s, e) => LoadWarehousesForSelectedCompany();
            lblWarehouseLabel = AddTopLabel(connectionPanel, "Magazyn", 464, 202);
            cmbWarehouse = CreateLookUpEdit(connectionPanel, 464, 224, 390);
            cmbWarehouse.Properties.NullText = "Najpierw wybierz firmę";
            // Stays disabled until a company's warehouses load successfully.
            cmbWarehouse.Enabled = false;
            // Shown only for connectors with unified multi-warehouse export; it sits on the
            // warehouse label row at x 700, and SetCompanyRow moves it along with that row.
            checkUseUnifiedWarehouseSelection = new CheckEdit
            {
                Left = 700,
                Top = 199,
                Properties = { Caption = "Wybór magazynów" }
            };
            // Shrunk to the width its caption needs instead of keeping a default width.
            checkUseUnifiedWarehouseSelection.Width = checkUseUnifiedWarehouseSelection.CalcBestSize().Width;
            checkUseUnifiedWarehouseSelection.Visible = false;
            // Toggling first rebuilds the list from saved settings and then updates visibility, so
            // the list is filled before it appears.
            checkUseUnifiedWarehouseSelection.CheckedChanged += (s, e) =>
            {
                PopulateWizardWarehouseSelection();
                ApplyWarehouseSelectionUi();
            };
            connectionPanel.Controls.Add(checkUseUnifiedWarehouseSelection);

            // Second section: automation, data range and options groups side by side, with the
            // Start message checks in one row underneath at Top 122.
            PanelControl processPanel = CreateSectionPanel(6, 304, 886, 154);
            configPage.Controls.Add(processPanel);
            AddSectionCaption(processPanel, "Procesy podstawowe", 12);

            GroupControl automationGroup = CreateProcessGroup("Automatyzacja", 22, 42, 260, 82);
            processPanel.Controls.Add(automationGroup);
            // Export drives the visibility of the range, options and product sections and of the
            // Start message checks.
            checkAutoExport = AddCheck(automationGroup, "Eksport raportów", 14, 30);
            checkAutoExport.CheckedChanged += (s, e) => ApplyExportDependentVisibility();
            checkAutoImport = AddCheck(automationGroup, "Import zamówień", 14, 56);

            rangeGroup = CreateProcessGroup("Zakres danych", 306, 42, 260, 82);
            processPanel.Controls.Add(rangeGroup);
            // checkAllStores and cmbWarehouseSelection occupy almost the same spot;
            // ApplyWarehouseSelectionUi shows exactly one of them.
            checkAllStores = AddCheck(rangeGroup, "Wszystkie magazyny", 14, 30);
            cmbWarehouseSelection = new CheckedComboBoxEdit
            {
                Left = 14,
                Top = 26,
                Width = 232,
                Visible = false
            };
            // The select-all item ticks every warehouse in one click, which ApplyWizardSettings
            // then saves as the All scope.
            cmbWarehouseSelection.Properties.SelectAllItemVisible = true;
            cmbWarehouseSelection.Properties.SelectAllItemCaption = "Wszystkie magazyny";
            cmbWarehouseSelection.Properties.SeparatorChar = ';';
            cmbWarehouseSelection.Properties.NullText = "Wybierz magazyny";
            rangeGroup.Controls.Add(cmbWarehouseSelection);
            checkAllProducers = AddCheck(rangeGroup, "Wszyscy producenci", 14, 56);

            optionsGroup = CreateProcessGroup("Opcje", 574, 42, 300, 82);
            processPanel.Controls.Add(optionsGroup);
            checkCompetition = AddCheck(optionsGroup, "Produkty konkurencji", 14, 30);
            // Shown only when the connector allows an alternative symbol; ticking it enables the
            // text box beside it.
            checkUseAlternativeStoreSymbol = AddCheck(optionsGroup, "Alternatywny symbol", 14, 56);
            // Sized to its caption so it ends before the text box at x 157 instead of keeping the
            // 245 px width AddCheck gives it.
            checkUseAlternativeStoreSymbol.Width = checkUseAlternativeStoreSymbol.CalcBestSize().Width;
            checkUseAlternativeStoreSymbol.Visible = false;
            checkUseAlternativeStoreSymbol.CheckedChanged += (s, e) => ApplyWarehouseSelectionUi();
            // Placed to the right of the check in the same row, 130 px wide, and hidden until a
            // connector supports the option.
            txtAlternativeStoreSymbol = CreateTextEdit(optionsGroup, 157, 52, 130, false);
            txtAlternativeStoreSymbol.Visible = false;

            // Holds the Start message checks in one non-wrapping row, 150 px each, rebuilt by
            // RefreshMessageKinds.
            messagesPanel = new FlowLayoutPanel
            {
                Left = 22,
                Top = 122,
                Width = 830,
                Height = 28,
                AutoScroll = false,
                WrapContents = false
            };
            processPanel.Controls.Add(messagesPanel);

            // Third section, shown only with export on: the field, the value and the comparison
            // type that identify the producer's products.
            productPanel = CreateSectionPanel(6, 470, 886, 92);
            configPage.Controls.Add(productPanel);

            lblProductCaption = AddSectionCaption(productPanel, "Produkty producenta", 12);
            lblProductFieldLabel = AddTopLabel(productPanel, "Pole identyfikacji", 32, 42);
            cmbProductField = CreateComboEdit(productPanel, 64);
            cmbProductField.Left = 32;
            cmbProductField.Width = 260;
            // Fixed list of 27 field names; the combo accepts typed text too, and that text is
            // saved as ProductFieldIdent.
            cmbProductField.Properties.Items.AddRange(GetProductIdentificationFields());
            lblProductValueLabel = AddTopLabel(productPanel, "Wartość", 314, 42);
            txtProductValue = CreateTextEdit(productPanel, 314, 64, 260, false);
            lblProductMethodLabel = AddTopLabel(productPanel, "Typ kryterium", 596, 42);
            cmbProductMethod = CreateComboEdit(productPanel, 64);
            cmbProductMethod.Left = 596;
            cmbProductMethod.Width = 258;
            // The captions are matched by index only, never by text, so reordering them changes
            // which method is saved.
            cmbProductMethod.Properties.Items.AddRange(new object[] { "zawiera", "jest równe", "wartości po przecinku" });

            // Runs last, once every control it names exists; it also creates wizardToolTip, which
            // SetToolTip needs before RefreshMessageKinds can give tooltips to the message checks.
            AssignWizardToolTips();
        }

        /// <summary>
        /// White panel at fixed coordinates with 18 px padding; callers add it to the page and
        /// place its children absolutely.
        /// </summary>
        private PanelControl CreateSectionPanel(int x, int y, int width, int height)
        {
            PanelControl panel = new PanelControl
            {
                Left = x,
                Top = y,
                Width = width,
                Height = height,
                Padding = new Padding(18)
            };
            panel.Appearance.BackColor = Color.White;
            panel.Appearance.Options.UseBackColor = true;
            return panel;
        }

        /// <summary>
        /// Bold caption at a fixed left of 22, returned so that callers can hide mode-dependent
        /// captions.
        /// </summary>
        private LabelControl AddSectionCaption(Control parent, string text, int y)
        {
            LabelControl label = new LabelControl
            {
                Text = text,
                Left = 22,
                Top = y
            };
            label.Appearance.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            label.Appearance.ForeColor = Color.FromArgb(17, 24, 39);
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            parent.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Shifts the label 5 px below y, the offset that MoveLabelForControl relies on to find it
        /// again.
        /// </summary>
        private LabelControl AddLabel(Control parent, string text, int x, int y)
        {
            LabelControl label = new LabelControl
            {
                Text = text,
                Left = x,
                Top = y + 5
            };
            label.Appearance.Font = new Font("Segoe UI", 9);
            label.Appearance.ForeColor = Color.FromArgb(55, 65, 81);
            label.Appearance.Options.UseFont = true;
            label.Appearance.Options.UseForeColor = true;
            parent.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Cancels AddLabel's 5 px shift so the label lands exactly at y; e.g. 42 passes 37 and
        /// ends at 42.
        /// </summary>
        private LabelControl AddTopLabel(Control parent, string text, int x, int y)
        {
            return AddLabel(parent, text, x, y - 5);
        }

        private void AssignWizardToolTips()
        {
            // Delays are in milliseconds: tips appear after 0.4 s, stay for 12 s and reappear
            // after 0.1 s when moving between controls.
            wizardToolTip = new System.Windows.Forms.ToolTip();
            wizardToolTip.AutoPopDelay = 12000;
            wizardToolTip.InitialDelay = 400;
            wizardToolTip.ReshowDelay = 100;

            SetToolTip(txtServer, "Serwer SQL pobrany z logowania WAPRO Admin. Pole jest tylko informacyjne i nie jest edytowane w kreatorze.");
            SetToolTip(txtDatabase, "Baza WAPRO Mag wybrana podczas logowania. Kreator zapisuje konfigurację dla tej bazy.");
            SetToolTip(cmbConnector, "Format wymiany danych określa zestaw komunikatów, strukturę plików oraz obsługiwane procesy raportowania.");
            SetToolTip(cmbCompany, "Firma z tabeli dbo.firma. Wybór firmy filtruje listę magazynów i zapisuje nazwę oraz NIP w konfiguracji Jallelix.");
            SetToolTip(cmbWarehouse, "Magazyn z tabeli dbo.magazyn, filtrowany po wybranej firmie. Zapisywany jest przede wszystkim symbol magazynu używany w raportach.");
            SetToolTip(cmbProductField, "Pole z kartoteki lub kategorii artykułu, według którego Jallelix rozpozna produkty raportowanego producenta.");
            SetToolTip(txtProductValue, "Wartość kryterium identyfikacji produktów. Dla typu 'zawiera' można użyć fragmentu nazwy lub wzorca, a dla listy wpisać wartości po przecinku.");
            SetToolTip(cmbProductMethod, "Typ porównania dla kryterium produktów: zawiera, jest równe albo lista wartości po przecinku.");
            SetToolTip(checkAutoExport, "Włącza automatyczny eksport raportów przez usługę Jallelix. W trybie Start dopiero po zaznaczeniu pojawia się wybór komunikatów ASO i SMG.");
            SetToolTip(checkAutoImport, "Włącza automatyczny import zamówień z folderu lub kanału transportu skonfigurowanego w Jallelix.");
            SetToolTip(checkAllStores, "Raportuje dane ze wszystkich magazynów zamiast ograniczać zakres do wybranego magazynu.");
            SetToolTip(checkUseUnifiedWarehouseSelection, "Przełącza format 7.0 między zgodnym wstecznie wyborem magazynu a wspólnym wyborem wielu magazynów dla wszystkich plików.");
            SetToolTip(cmbWarehouseSelection, "Magazyny raportowane we wszystkich plikach formatu 7.0. Zaznaczenie wszystkich zapisuje zakres obejmujący także przyszłe magazyny.");
            SetToolTip(checkUseAlternativeStoreSymbol, "Zastępuje symbole wybranych magazynów jednym symbolem w plikach eksportowych, co może połączyć dane po stronie odbiorcy.");
            SetToolTip(txtAlternativeStoreSymbol, "Wspólny symbol emitowany zamiast rzeczywistych symboli magazynów.");
            SetToolTip(checkAllProducers, "Uzupełnia słowniki producentów szerzej, zgodnie z możliwościami wybranego formatu.");
            SetToolTip(checkCompetition, "Włącza obsługę produktów konkurencji tam, gdzie wybrany format i konfiguracja konektora ją obsługują.");
        }

        /// <summary>
        /// A null control is skipped; wizardToolTip itself must already exist when this is called.
        /// </summary>
        private void SetToolTip(Control control, string text)
        {
            if (control != null)
            {
                wizardToolTip.SetToolTip(control, text);
            }
        }

        /// <summary>
        /// Toggles a caption and its editor together and tolerates either one being null.
        /// </summary>
        private void SetCaptionAndControlVisible(LabelControl label, Control control, bool visible)
        {
            if (label != null)
            {
                label.Visible = visible;
            }
            if (control != null)
            {
                control.Visible = visible;
            }
        }

        /// <summary>
        /// Editor at an absolute position added to parent; readOnly blocks typing, but code can
        /// still set the text.
        /// </summary>
        private TextEdit CreateTextEdit(Control parent, int x, int y, int width, bool readOnly)
        {
            TextEdit edit = new TextEdit
            {
                Left = x,
                Top = y,
                Width = width
            };
            edit.Properties.ReadOnly = readOnly;
            parent.Controls.Add(edit);
            return edit;
        }

        /// <summary>
        /// A popup width of 820 fits the widest column set, the six warehouse columns totalling 810
        /// px; the company columns total 700.
        /// </summary>
        private LookUpEdit CreateLookUpEdit(Control parent, int x, int y, int width)
        {
            LookUpEdit edit = new LookUpEdit
            {
                Left = x,
                Top = y,
                Width = width
            };
            edit.Properties.TextEditStyle = TextEditStyles.Standard;
            edit.Properties.SearchMode = SearchMode.AutoComplete;
            edit.Properties.PopupWidth = 820;
            edit.Properties.BestFitMode = BestFitMode.BestFitResizePopup;
            parent.Controls.Add(edit);
            return edit;
        }

        private void MoveLabelForControl(Control parent, Control control, int left)
        {
            // The label is found by position: labels are created 5 px below y, so one added for
            // this control's row sits at Top plus 5.
            LabelControl label = parent.Controls.OfType<LabelControl>().LastOrDefault(item => item.Top == control.Top + 5);
            if (label != null)
            {
                label.Left = left;
            }
        }

        private object[] GetProductIdentificationFields()
        {
            return new object[]
            {
                "Nazwa",
                "Indeks_katalogowy",
                "Indeks_handlowy",
                "Nazwa kategorii",
                "Kategoria wielopoziomowa",
                "Wyroznik",
                "Producent",
                "Pole1",
                "Pole2",
                "Pole3",
                "Pole4",
                "Pole5",
                "Pole6",
                "Pole7",
                "Pole8",
                "Pole9",
                "Pole10",
                "Kategoria Pole1",
                "Kategoria Pole2",
                "Kategoria Pole3",
                "Kategoria Pole4",
                "Kategoria Pole5",
                "Kategoria Pole6",
                "Kategoria Pole7",
                "Kategoria Pole8",
                "Kategoria Pole9",
                "Kategoria Pole10"
            };
        }

        /// <summary>
        /// Single-column row with the label at x 28 and a 430 px editor at x 200, both at the same
        /// y.
        /// </summary>
        private TextEdit AddTextEdit(Control parent, string label, int y, bool readOnly)
        {
            AddLabel(parent, label, 28, y);
            TextEdit edit = new TextEdit
            {
                Left = 200,
                Top = y,
                Width = 430
            };
            edit.Properties.ReadOnly = readOnly;
            parent.Controls.Add(edit);
            return edit;
        }

        /// <summary>
        /// Same label-and-editor row as AddTextEdit, with the combo created by CreateComboEdit.
        /// </summary>
        private ComboBoxEdit AddComboEdit(Control parent, string label, int y)
        {
            AddLabel(parent, label, 28, y);
            return CreateComboEdit(parent, y);
        }

        /// <summary>
        /// The Standard text style lets the user type a value that is not in the list, and that
        /// value becomes the control's Text.
        /// </summary>
        private ComboBoxEdit CreateComboEdit(Control parent, int y)
        {
            ComboBoxEdit combo = new ComboBoxEdit
            {
                Left = 200,
                Top = y,
                Width = 430
            };
            combo.Properties.TextEditStyle = TextEditStyles.Standard;
            parent.Controls.Add(combo);
            return combo;
        }

        /// <summary>
        /// Like CreateLookUpEdit, but with its own label at x 28 and a 610 px editor at x 200.
        /// </summary>
        private LookUpEdit AddLookUpEdit(Control parent, string label, int y)
        {
            AddLabel(parent, label, 28, y);
            LookUpEdit edit = new LookUpEdit
            {
                Left = 200,
                Top = y,
                Width = 610
            };
            edit.Properties.TextEditStyle = TextEditStyles.Standard;
            edit.Properties.SearchMode = SearchMode.AutoComplete;
            edit.Properties.PopupWidth = 820;
            edit.Properties.BestFitMode = BestFitMode.BestFitResizePopup;
            parent.Controls.Add(edit);
            return edit;
        }

        /// <summary>
        /// Captioned group at a fixed position with a bold 9 pt title; AddCheck places children
        /// inside it.
        /// </summary>
        private GroupControl CreateProcessGroup(string text, int x, int y, int width, int height)
        {
            return new GroupControl
            {
                Text = text,
                Left = x,
                Top = y,
                Width = width,
                Height = height,
                AppearanceCaption = { Font = new Font("Segoe UI", 9, FontStyle.Bold), Options = { UseFont = true } }
            };
        }

        /// <summary>
        /// 245 px wide by default, which callers shrink where a neighbouring control shares the
        /// row.
        /// </summary>
        private CheckEdit AddCheck(Control parent, string text, int x, int y)
        {
            CheckEdit check = new CheckEdit
            {
                Text = text,
                Left = x,
                Top = y,
                Width = 245
            };
            check.Properties.Appearance.Font = new Font("Segoe UI", 9);
            check.Properties.Appearance.Options.UseFont = true;
            parent.Controls.Add(check);
            return check;
        }

        /// <summary>
        /// Swaps pages by clearing pageHost, and Controls.Clear does not dispose the removed page,
        /// so both pages keep their state between visits.
        /// </summary>
        private void ShowChoicePage()
        {
            currentPage = 0;
            pageHost.Controls.Clear();
            pageHost.Controls.Add(choicePage);
            // Only Cancel remains on the tile page; the way forward is a tile button.
            btnBack.Enabled = false;
            btnBack.Visible = false;
            btnNext.Visible = false;
            btnFinish.Visible = false;
            btnCancel.Visible = true;
            // Recomputed after every visibility change; with all three buttons hidden the width
            // drops to the 1 px minimum.
            UpdateFooterButtonsWidth();
        }

        private void ShowConfigPage()
        {
            currentPage = 1;
            // Values are reloaded every time the page is shown, so going Back, picking another
            // tile and returning re-derives the default format for the new mode and drops unsaved
            // edits to the fields reloaded here.
            LoadValues();
            pageHost.Controls.Clear();
            pageHost.Controls.Add(configPage);
            // With a requested mode the user never saw the choice page, so Back is hidden;
            // otherwise it returns to the tiles.
            btnBack.Enabled = !requestedMode.HasValue;
            btnBack.Visible = !requestedMode.HasValue;
            btnNext.Visible = false;
            // Save is the only way forward here; it validates and writes before closing.
            btnFinish.Visible = true;
            btnCancel.Visible = true;
            UpdateFooterButtonsWidth();
        }

        /// <summary>
        /// Sums width plus horizontal margins of the visible buttons: Back 104 + 8 and Save 120 + 0
        /// give 232; without Back the result is 120.
        /// </summary>
        private void UpdateFooterButtonsWidth()
        {
            int width = 0;
            foreach (Control control in footerButtons.Controls)
            {
                if (control.Visible)
                {
                    width += control.Width + control.Margin.Left + control.Margin.Right;
                }
            }
            // A zero width would collapse the docked panel, so at least 1 px is kept.
            footerButtons.Width = Math.Max(1, width);
        }

        /// <summary>
        /// Fills every settings control from the saved configuration and the database for the
        /// current mode; handlers fire along the way, so several steps are repeated explicitly for
        /// values that did not change.
        /// </summary>
        private void LoadValues()
        {
            JallelixConf configuration = JallelixConf.Configuration;
            // Server and database come straight from configuration and are only displayed.
            txtServer.Text = configuration.ServerName;
            txtDatabase.Text = configuration.DBName;

            // Runs before a company is selected, since the lookup needs its data source first.
            LoadCompanies();
            // When no company name is saved, the licensed company name is tried, and when neither
            // matches, a database with exactly one company selects it anyway.
            SelectCompanyByName(FirstNotEmpty(configuration.CompanyName, ALTETOR.BussLogic.AppContext.GetInstance().LicencjaFirmy));
            // This runs after the company is selected, because selecting the company reloads
            // warehousesTable through EditValueChanged and clears the warehouse; matching before
            // that would look in the wrong or an empty table.
            SelectWarehouseBySymbol(configuration.StoreSymbol);

            // A blank saved field falls back to "Nazwa kategorii", which is one of the listed
            // items.
            cmbProductField.Text = FirstNotEmpty(configuration.ProductFieldIdent, "Nazwa kategorii");
            // Shown exactly as saved; ApplyWizardSettings trims it when saving.
            txtProductValue.Text = configuration.ValueIdentProducts;
            // Combo index order must stay aligned with the switch in ApplyWizardSettings: 0
            // contains (Like), 1 equals, 2 comma list (Separated).
            cmbProductMethod.SelectedIndex = configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Equal
                ? 1
                : (configuration.MethodIdentProducts == JallelixConf.MethodsIdentField.Separated ? 2 : 0);
            // Setting a check raises CheckedChanged only on an actual change, so export-dependent
            // visibility is also applied explicitly further down.
            checkAutoExport.Checked = configuration.IsAutomatReportsExport;
            checkAutoImport.Checked = configuration.IsAutomatOrdersImport;
            checkAllStores.Checked = configuration.AllStoreExport;
            checkAllProducers.Checked = configuration.AllProducentsExport;
            checkCompetition.Checked = configuration.CanExportCompetitionProducts;

            // Default format per mode: Start prefers Format_4_0, Prestige prefers Format_2_0_Spec,
            // Business prefers Format_3_3, each with its own fallback, then the first installed
            // connector, then empty.
            string defaultConnector = selectedMode == ModeStart ? PickConnector("Format_4_0", "Format_3_3") : (selectedMode == ModePrestige ? PickConnector("Format_2_0_Spec", "Format_7_0") : PickConnector("Format_3_3", "Format_4_0"));
            // A saved format overrides the mode default only when its DLL is still installed, so a
            // removed connector never ends up in the combo.
            if (!string.IsNullOrWhiteSpace(configuration.ConnectorVersion) && installedConnectors.Contains(configuration.ConnectorVersion))
            {
                // For example, a saved Format_7_0 whose DLL is present beats the Business default
                // Format_3_3.
                defaultConnector = configuration.ConnectorVersion;
            }

            // Setting the text raises SelectedIndexChanged only when it matches an item, and that
            // handler loads connector features before the warehouse-selection UI below reads them.
            cmbConnector.Text = defaultConnector;
            // Loaded after the format, so the check's handler, if it fires, sees the new
            // connector's features.
            checkUseUnifiedWarehouseSelection.Checked = configuration.UseUnifiedWarehouseSelection;
            // The option counts as on whenever a non-blank alternative symbol is saved.
            checkUseAlternativeStoreSymbol.Checked = !string.IsNullOrWhiteSpace(configuration.StoreSymbolAlternative);
            txtAlternativeStoreSymbol.Text = configuration.StoreSymbolAlternative;
            // Called explicitly because the handlers above fire only on a change; the list is
            // populated before the UI decides whether to show it.
            PopulateWizardWarehouseSelection();
            ApplyWarehouseSelectionUi();

            // The format controls are shown for Business and Prestige only.
            bool showProduction = selectedMode == ModeBusiness || selectedMode == ModePrestige;
            // The format can be changed only in Business; in Prestige it is shown but locked, and
            // in Start it is hidden while still being saved from its text.
            cmbConnector.Enabled = selectedMode == ModeBusiness;
            cmbConnector.Visible = showProduction;
            lblProfileCaption.Visible = showProduction;
            lblConnectorLabel.Visible = showProduction;
            lblFormatDescription.Visible = showProduction;
            // Moves the company row up in Start, where the format row is hidden.
            ApplyConfigurationLayout();
            // Also rebuilds the message checks, before the mode texts are set below.
            ApplyExportDependentVisibility();

            lblModeTitle.Text = GetModeTitle(selectedMode);
            lblModeDescription.Text = GetModeDescription(selectedMode);
            // Called again at the end because earlier calls while loading could see the previous
            // format text; this one uses the final mode, format and export state.
            RefreshMessageKinds();
            UpdateFormatDescription();
        }

        private void ApplyConfigurationLayout()
        {
            if (selectedMode != ModeStart)
            {
                // Business and Prestige keep the row below the format row, with labels at 202 and
                // editors at 224.
                SetCompanyRow(202, 224);
            }
            else
            {
                // Start hides the format row, so company and warehouse move up into its space.
                SetCompanyRow(112, 134);
            }
        }

        /// <summary>
        /// Any number other than 2 or 3 gets the Start title.
        /// </summary>
        private string GetModeTitle(int mode)
        {
            switch (mode)
            {
                case ModeBusiness:
                    return "Wapro Jallelix Biznes";
                case ModePrestige:
                    return "Wapro Jallelix Prestiż";
                default:
                    return "Wapro Jallelix Start";
            }
        }

        /// <summary>
        /// Same mapping as GetModeTitle; the result goes into a label that stays hidden.
        /// </summary>
        private string GetModeDescription(int mode)
        {
            switch (mode)
            {
                case ModeBusiness:
                    return "Standardowe raportowanie: wybierz format, producenta i podstawowe procesy.";
                case ModePrestige:
                    return "Raportowanie globalne: przygotuj konfigurację do pracy ze skryptem wielu baz i insertami startowymi.";
                default:
                    return "Mikro Agent Jallelix: wybierz podstawowe dane i komunikaty, które mają być generowane.";
            }
        }

        /// <summary>
        /// Moves company and warehouse labels and editors together so both columns stay on one row.
        /// </summary>
        private void SetCompanyRow(int labelTop, int controlTop)
        {
            lblCompanyLabel.Top = labelTop;
            cmbCompany.Top = controlTop;
            lblWarehouseLabel.Top = labelTop;
            cmbWarehouse.Top = controlTop;
            // The unified-warehouse check sits 3 px above the row labels so it aligns with them at
            // either row position.
            checkUseUnifiedWarehouseSelection.Top = labelTop - 3;
        }

        /// <summary>
        /// The null checks let this run while controls are still being created; the final
        /// RefreshMessageKinds adds or removes the Start message checks to match.
        /// </summary>
        private void ApplyExportDependentVisibility()
        {
            bool exportEnabled = checkAutoExport != null && checkAutoExport.Checked;
            if (rangeGroup != null)
            {
                rangeGroup.Visible = exportEnabled;
            }
            if (optionsGroup != null)
            {
                optionsGroup.Visible = exportEnabled;
            }
            if (productPanel != null)
            {
                productPanel.Visible = exportEnabled;
            }
            RefreshMessageKinds();
        }


        /// <summary>
        /// Returns the first value that is not null, empty or whitespace, untrimmed; e.g. ("  ",
        /// "Nazwa kategorii") gives "Nazwa kategorii", and all blank values give an empty string.
        /// </summary>
        private string FirstNotEmpty(params string[] values)
        {
            foreach (string value in values)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }
            return string.Empty;
        }

        private void LoadCompanies()
        {
            // Companies are queried once per form; later LoadValues calls reuse the cached table,
            // including an empty one left by a failed query.
            if (companiesTable != null)
            {
                return;
            }

            try
            {
                // Sorted by NAZWA, which is also the displayed column; a result with no table
                // becomes an empty table.
                DataSet dataSet = SqlHelper.Instance.GetDataSet("select ID_FIRMY, NAZWA, NAZWA_PELNA, NIP from dbo.firma order by NAZWA");
                companiesTable = dataSet.Tables.Count > 0 ? dataSet.Tables[0] : new DataTable();

                // ID_FIRMY is the edit value, so selection and validation work on the id while the
                // user sees NAZWA.
                cmbCompany.Properties.DataSource = companiesTable;
                cmbCompany.Properties.DisplayMember = "NAZWA";
                cmbCompany.Properties.ValueMember = "ID_FIRMY";
                // Columns are cleared first so the popup shows exactly these four.
                cmbCompany.Properties.Columns.Clear();
                cmbCompany.Properties.Columns.Add(new LookUpColumnInfo("ID_FIRMY", "ID_FIRMY", 70));
                cmbCompany.Properties.Columns.Add(new LookUpColumnInfo("NAZWA", "NAZWA", 180));
                cmbCompany.Properties.Columns.Add(new LookUpColumnInfo("NAZWA_PELNA", "NAZWA_PELNA", 330));
                cmbCompany.Properties.Columns.Add(new LookUpColumnInfo("NIP", "NIP", 120));
            }
            catch (Exception e)
            {
                // An empty table keeps later lookups from reloading, so a query failure is shown
                // only once and the user must still pick a company for validation to pass.
                companiesTable = new DataTable();
                XtraMessageBox.Show("Nie udało się pobrać listy firm z tabeli dbo.firma.\r\n" + e.Message, "Kreator WAPRO Jallelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Needs LoadCompanies to have run; with a missing or empty table nothing is selected.
        /// </summary>
        private void SelectCompanyByName(string companyName)
        {
            if (companiesTable == null || companiesTable.Rows.Count == 0)
            {
                return;
            }

            DataRow row = null;
            if (!string.IsNullOrWhiteSpace(companyName))
            {
                // Matches either the short or the full name, ignoring case, and stops at the first
                // hit in NAZWA order.
                foreach (DataRow item in companiesTable.Rows)
                {
                    if (string.Equals(Convert.ToString(item["NAZWA"]), companyName, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(Convert.ToString(item["NAZWA_PELNA"]), companyName, StringComparison.OrdinalIgnoreCase))
                    {
                        row = item;
                        break;
                    }
                }
            }

            // Auto-selecting only when there is exactly one row avoids guessing between several
            // companies.
            if (row == null && companiesTable.Rows.Count == 1)
            {
                row = companiesTable.Rows[0];
            }

            // With no match and several companies EditValue is left as it was, so a selection from
            // an earlier visit to the page can remain.
            if (row != null)
            {
                cmbCompany.EditValue = row["ID_FIRMY"];
            }
        }

        /// <summary>
        /// Runs on every company change; on success it enables the warehouse editor and rebinds its
        /// data and columns.
        /// </summary>
        private void LoadWarehousesForSelectedCompany()
        {
            // The warehouse is cleared before every reload so a warehouse from the previous
            // company cannot survive a company change.
            cmbWarehouse.EditValue = null;
            cmbWarehouse.Enabled = false;
            cmbWarehouse.Properties.NullText = "Najpierw wybierz firmę";

            // With no company the editor stays disabled and the previous warehousesTable is kept.
            if (cmbCompany.EditValue == null)
            {
                return;
            }

            try
            {
                // The company id is passed as a parameter and not concatenated into the SQL text.
                DataSet dataSet = SqlHelper.Instance.GetDataSet(
                    "select ID_MAGAZYNU, ID_FIRMY, NAZWA, SYMBOL, LOKALIZACJA, OPIS from dbo.magazyn where ID_FIRMY = @ID_FIRMY order by SYMBOL, NAZWA",
                    new[] { new SqlParameter("@ID_FIRMY", cmbCompany.EditValue) });
                warehousesTable = dataSet.Tables.Count > 0 ? dataSet.Tables[0] : new DataTable();

                cmbWarehouse.Properties.DataSource = warehousesTable;
                // SYMBOL is displayed and ID_MAGAZYNU is the value; saving reads symbol, name and
                // place from the selected row.
                cmbWarehouse.Properties.DisplayMember = "SYMBOL";
                cmbWarehouse.Properties.ValueMember = "ID_MAGAZYNU";
                cmbWarehouse.Properties.Columns.Clear();
                cmbWarehouse.Properties.Columns.Add(new LookUpColumnInfo("ID_MAGAZYNU", "ID_MAGAZYNU", 90));
                cmbWarehouse.Properties.Columns.Add(new LookUpColumnInfo("ID_FIRMY", "ID_FIRMY", 70));
                cmbWarehouse.Properties.Columns.Add(new LookUpColumnInfo("NAZWA", "NAZWA", 180));
                cmbWarehouse.Properties.Columns.Add(new LookUpColumnInfo("SYMBOL", "SYMBOL", 90));
                cmbWarehouse.Properties.Columns.Add(new LookUpColumnInfo("LOKALIZACJA", "LOKALIZACJA", 170));
                cmbWarehouse.Properties.Columns.Add(new LookUpColumnInfo("OPIS", "OPIS", 210));
                cmbWarehouse.Enabled = true;
                cmbWarehouse.Properties.NullText = "Wybierz magazyn";

                // A company with a single warehouse gets it selected automatically; with several,
                // the user or SelectWarehouseBySymbol must choose.
                if (warehousesTable.Rows.Count == 1)
                {
                    cmbWarehouse.EditValue = warehousesTable.Rows[0]["ID_MAGAZYNU"];
                }

                // The multi-warehouse list is rebuilt from the freshly loaded warehouses so it
                // matches the selected company.
                PopulateWizardWarehouseSelection();
            }
            catch (Exception e)
            {
                // On failure warehousesTable becomes empty but the combo stays disabled with no
                // source, so validation blocks saving.
                warehousesTable = new DataTable();
                XtraMessageBox.Show("Nie udało się pobrać listy magazynów z tabeli dbo.magazyn.\r\n" + e.Message, "Kreator WAPRO Jallelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Does nothing for an empty table or a blank symbol, leaving any warehouse that was
        /// auto-selected for a single-warehouse company.
        /// </summary>
        private void SelectWarehouseBySymbol(string storeSymbol)
        {
            if (warehousesTable == null || warehousesTable.Rows.Count == 0 || string.IsNullOrWhiteSpace(storeSymbol))
            {
                return;
            }

            DataRow selectedRow = null;
            foreach (DataRow row in warehousesTable.Rows)
            {
                // Symbols are matched case-insensitively and the first hit wins when symbols
                // differ only by case.
                if (string.Equals(Convert.ToString(row["SYMBOL"]), storeSymbol, StringComparison.OrdinalIgnoreCase))
                {
                    selectedRow = row;
                    break;
                }
            }

            // No match leaves the current warehouse value unchanged.
            if (selectedRow != null)
            {
                cmbWarehouse.EditValue = selectedRow["ID_MAGAZYNU"];
            }
        }

        /// <summary>
        /// Example with Format_3_3 and Format_7_0 installed: Start asks for Format_4_0, then
        /// Format_3_3, and gets Format_3_3; Prestige gets Format_7_0; with nothing installed the
        /// result is an empty string.
        /// </summary>
        private string PickConnector(string preferred, string fallback)
        {
            if (installedConnectors.Contains(preferred))
            {
                return preferred;
            }

            if (installedConnectors.Contains(fallback))
            {
                return fallback;
            }

            // The first name in sorted order is the last resort.
            return installedConnectors.FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Features are cleared first, so an empty or failing connector leaves null features, and
        /// every check below then treats unified selection and the alternative symbol as
        /// unsupported.
        /// </summary>
        private void LoadWizardConnectorFeatures()
        {
            currentWizardConnectorFeatures = null;
            if (string.IsNullOrWhiteSpace(cmbConnector.Text))
            {
                return;
            }

            try
            {
                // Builds a connector service for the combo text and keeps only its Features; any
                // exception is caught below.
                JALLELIX.Connector.JallelixConnectorService service = new JALLELIX.Connector.JallelixConnectorService(cmbConnector.Text);
                currentWizardConnectorFeatures = service.Connector.Features;
            }
            catch (Exception e)
            {
                // Failure is only logged; the wizard keeps working with the legacy
                // single-warehouse UI.
                JALLELIX.Common.Helpers.JallelixLogger.Info(string.Format("Nie udało się odczytać cech konektora {0}: {1}", cmbConnector.Text, e.Message));
            }
        }

        /// <summary>
        /// True only with features loaded, export features present and the UnifiedMultiSelect mode.
        /// </summary>
        private bool WizardConnectorSupportsUnifiedWarehouseSelection()
        {
            return currentWizardConnectorFeatures != null &&
                   currentWizardConnectorFeatures.ExportFeatures != null &&
                   currentWizardConnectorFeatures.ExportFeatures.WarehouseSelectionMode == JALLELIX.Common.Types.WarehouseSelectionMode.UnifiedMultiSelect;
        }

        /// <summary>
        /// Recomputes every multi-warehouse and alternative-symbol control from the connector
        /// features and the current checks; called on format change, from both related checks and
        /// from LoadValues.
        /// </summary>
        private void ApplyWarehouseSelectionUi()
        {
            if (checkUseUnifiedWarehouseSelection == null)
            {
                return;
            }

            // Example: a supporting connector with the check off shows the check and
            // checkAllStores, hides the list and keeps the plain warehouse label; ticking it swaps
            // in the list and the default-warehouse label.
            bool supportsUnified = WizardConnectorSupportsUnifiedWarehouseSelection();
            bool useUnified = supportsUnified && checkUseUnifiedWarehouseSelection.Checked;
            // The alternative-symbol setting is read only from connectors with multi-warehouse
            // export; all others treat it as Hidden.
            JALLELIX.Common.Types.ConnectorSettingMode alternativeMode = supportsUnified && currentWizardConnectorFeatures.ExportFeatures != null
                ? currentWizardConnectorFeatures.ExportFeatures.StoreSymbolAlternativeMode
                : JALLELIX.Common.Types.ConnectorSettingMode.Hidden;
            bool supportsAlternativeSymbol = alternativeMode != JALLELIX.Common.Types.ConnectorSettingMode.Hidden;
            checkUseUnifiedWarehouseSelection.Visible = supportsUnified;
            // Unified selection hides the all-stores check, but ApplyWizardSettings still saves
            // the hidden check's state.
            checkAllStores.Visible = !useUnified;
            cmbWarehouseSelection.Visible = useUnified;
            cmbWarehouseSelection.Enabled = useUnified;
            lblWarehouseLabel.Text = useUnified ? "Magazyn domyślny" : "Magazyn";
            // When the check is hidden, ApplyWizardSettings leaves any saved alternative symbol
            // untouched.
            checkUseAlternativeStoreSymbol.Visible = supportsAlternativeSymbol;
            // A ReadOnly mode shows the check but locks it, so its loaded state stays and
            // validation still demands a symbol when it is checked.
            checkUseAlternativeStoreSymbol.Enabled = alternativeMode == JALLELIX.Common.Types.ConnectorSettingMode.Editable;
            txtAlternativeStoreSymbol.Visible = supportsAlternativeSymbol;
            // The text box can be edited only when the mode is Editable and the check is ticked.
            txtAlternativeStoreSymbol.Enabled = alternativeMode == JALLELIX.Common.Types.ConnectorSettingMode.Editable && checkUseAlternativeStoreSymbol.Checked;
        }

        /// <summary>
        /// Rebuilds the multi-warehouse list from the current company's warehouses and checks items
        /// from the saved configuration, not from the on-screen state, so toggling the unified
        /// check resets the user's ticks.
        /// </summary>
        private void PopulateWizardWarehouseSelection()
        {
            if (cmbWarehouseSelection == null)
            {
                return;
            }

            JallelixConf configuration = JallelixConf.Configuration;
            // Taken before the legacy store symbol is added below, so that single-warehouse
            // fallback does not count as an explicit list.
            bool hasExplicitSelection = configuration.SelectedStoreSymbols != null && configuration.SelectedStoreSymbols.Count > 0;
            List<string> selected = configuration.SelectedStoreSymbols == null
                ? new List<string>()
                : new List<string>(configuration.SelectedStoreSymbols);
            // An older single-warehouse configuration, with no explicit list, starts with its one
            // store symbol ticked.
            if (selected.Count == 0 && !string.IsNullOrWhiteSpace(configuration.StoreSymbol))
            {
                selected.Add(configuration.StoreSymbol);
            }

            // Items are rebuilt from scratch on every call, so no item from a previous company
            // remains.
            cmbWarehouseSelection.Properties.Items.Clear();
            // Example: no explicit list, StoreSymbol M1, AllStoreExport on, warehouses M1 and M2;
            // selected is [M1], but the legacy flag ticks both, giving "M1;M2".
            List<string> available = new List<string>();
            if (warehousesTable != null)
            {
                foreach (DataRow row in warehousesTable.Rows)
                {
                    // Blank symbols are skipped, because the symbol is both the item value and the
                    // saved key; e.g. symbol M1 with name Main gets the caption "M1 - Main".
                    string symbol = Convert.ToString(row["SYMBOL"]).Trim();
                    if (string.IsNullOrEmpty(symbol))
                    {
                        continue;
                    }
                    string name = Convert.ToString(row["NAZWA"]).Trim();
                    string caption = string.IsNullOrEmpty(name) ? symbol : symbol + " - " + name;
                    cmbWarehouseSelection.Properties.Items.Add(new DevExpress.XtraEditors.Controls.CheckedListBoxItem(symbol, caption, CheckState.Unchecked, true));
                    available.Add(symbol);
                }
            }

            // With no warehouses loaded, which happens before a company is chosen or after a
            // failed query, the saved symbols are offered as items so the saved choice stays
            // visible; duplicates differing only by case are added once.
            if (available.Count == 0)
            {
                foreach (string item in selected)
                {
                    string symbol = (item ?? string.Empty).Trim();
                    if (!string.IsNullOrEmpty(symbol) && !available.Any(existing => string.Equals(existing, symbol, StringComparison.OrdinalIgnoreCase)))
                    {
                        // Fallback items use the symbol as caption, since no warehouse name is
                        // known.
                        cmbWarehouseSelection.Properties.Items.Add(new DevExpress.XtraEditors.Controls.CheckedListBoxItem(symbol, symbol, CheckState.Unchecked, true));
                        available.Add(symbol);
                    }
                }
            }

            // An all-current-and-future scope, or a legacy all-stores flag with no explicit list,
            // ticks every available warehouse; otherwise only the saved symbols, and symbols
            // absent from the list tick nothing.
            IEnumerable<string> editValue = configuration.WarehouseScope == JALLELIX.Common.Types.WarehouseSelectionScope.All ||
                                            (!hasExplicitSelection && configuration.AllStoreExport)
                ? available
                : selected;
            // The separator must match SeparatorChar set on the control, or the values would not
            // split into items.
            cmbWarehouseSelection.SetEditValue(string.Join(";", editValue));
        }

        /// <summary>
        /// Returns the ticked item values, trimmed, in list order; e.g. ticked M2 and later m2 give
        /// just M2.
        /// </summary>
        private List<string> GetWizardSelectedWarehouseSymbols()
        {
            List<string> result = new List<string>();
            foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in cmbWarehouseSelection.Properties.Items)
            {
                if (item.CheckState != CheckState.Checked)
                {
                    continue;
                }
                string symbol = Convert.ToString(item.Value).Trim();
                // Duplicate symbols differing only by case are kept once, first occurrence wins.
                if (!string.IsNullOrEmpty(symbol) && !result.Any(existing => string.Equals(existing, symbol, StringComparison.OrdinalIgnoreCase)))
                {
                    result.Add(symbol);
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the message checks from scratch on each call; it is called on format change, on
        /// the export toggle and from LoadValues.
        /// </summary>
        private void RefreshMessageKinds()
        {
            // Clearing both collections keeps messageChecks in step with the panel.
            messagesPanel.Controls.Clear();
            messageChecks.Clear();

            // Per-message checks exist only in Start mode with export on; in every other case
            // messageChecks is left empty, which GetStartFileKindsToSave relies on.
            if (selectedMode != ModeStart || !checkAutoExport.Checked)
            {
                messagesPanel.Visible = false;
                return;
            }

            messagesPanel.Visible = true;

            // Every rebuild re-ticks all kinds, so toggling export off and on discards the user's
            // unticks.
            foreach (string kind in GetDefaultMessageKinds(cmbConnector.Text))
            {
                // Tag keeps the bare kind code, which GetStartFileKindsToSave saves; the caption
                // shows the description and the code, e.g. "Stany (SMG)".
                CheckEdit check = new CheckEdit
                {
                    Text = string.Format("{0} ({1})", GetMessageKindDescription(kind), kind),
                    Width = 150,
                    Tag = kind,
                    Checked = true
                };
                SetToolTip(check, GetMessageKindTooltip(kind));
                messagesPanel.Controls.Add(check);
                messageChecks.Add(check);
            }
        }

        /// <summary>
        /// The connector argument is ignored; every format yields ASO and SMG.
        /// </summary>
        private List<string> GetDefaultMessageKinds(string connector)
        {
            return new List<string> { "ASO", "SMG" };
        }

        /// <summary>
        /// Covers more kinds than GetDefaultMessageKinds returns; any unknown code gets a generic
        /// caption.
        /// </summary>
        private string GetMessageKindDescription(string kind)
        {
            switch (kind)
            {
                case "ASO": return "Asortyment";
                case "SMG": return "Stany";
                case "RPS": return "Sprzedaż";
                case "KLT": return "Klienci";
                case "GRK": return "Grupy";
                case "RGB": return "Rabaty";
                default: return "Komunikat";
            }
        }

        /// <summary>
        /// Only ASO and SMG have a specific tooltip; any other kind gets the generic one.
        /// </summary>
        private string GetMessageKindTooltip(string kind)
        {
            switch (kind)
            {
                case "ASO": return "Asortyment (ASO): eksport kartoteki produktów spełniających wskazane kryterium producenta.";
                case "SMG": return "Stany (SMG): eksport stanów magazynowych dla produktów objętych konfiguracją.";
                default: return "Komunikat eksportowany w trybie Start.";
            }
        }

        /// <summary>
        /// Called on format change and at the end of LoadValues.
        /// </summary>
        private void UpdateFormatDescription()
        {
            lblFormatDescription.Text = GetConnectorDescription(cmbConnector.Text);
        }

        /// <summary>
        /// Removing "Format_" is case-sensitive and happens before upper-casing, so a lower-case
        /// prefix survives as "FORMAT ", while the version digits still match the tests.
        /// </summary>
        private string GetConnectorDescription(string connector)
        {
            // Normalising turns e.g. "Format_3_3_ASK_2" into "3 3 ASK 2" before the substring
            // tests.
            string normalized = (connector ?? string.Empty).Replace("Format_", "").Replace("_", " ").ToUpperInvariant();

            // Tests run top to bottom and the first Contains wins, so the more specific names must
            // stay above their prefixes: "3 3 ASK 2 DW" before "3 3 ASK 2" before "3 3 ASK", "6 0
            // FENBELIX" before "6 0", and "3 1 1 MM" before "3 1 1". Moving a general test up would
            // capture the specific formats.
            if (normalized.Contains("3 3 ASK 2 DW"))
            {
                return "ASK według daty wystawienia: ASO, KLT, RPK/RPS, SMG i SMK. Do raportowania producentów wymagających danych historycznych.";
            }
            if (normalized.Contains("3 3 1 ASK USP DW"))
            {
                return "USP/DW: ASK i sprzedaż z podziałem na kategorie oraz źródło danych. Dla złożonych raportów producenta.";
            }
            if (normalized.Contains("3 3 ASK 2"))
            {
                return "Rozszerzone ASK: sprzedaż, zamówienia, korekty oraz SMG/SMK. Dobry wybór dla pełniejszego raportowania producenta.";
            }
            if (normalized.Contains("3 3 ASK"))
            {
                return "Bazowy ASK: kategorie produktów, producent, VAT, kody i stany. Do raportów sprzedaży wg struktury ASK.";
            }
            if (normalized.Contains("3 4 VELVENIX"))
            {
                return "Coca-Cola HBC: ASO, KLT i RPS z rozszerzeniami zamówień i jednostek. Nowszy profil dla wymagań VELVENIX.";
            }
            if (normalized.Contains("3 3 VELVENIX"))
            {
                return "Coca-Cola HBC: podstawowe ASO, KLT i RPS z jednostkami i VAT. Profil dedykowany temu producentowi.";
            }
            if (normalized.Contains("3 3 FENBELIX"))
            {
                return "Fenbelix Nobel: produkty, ceny, jednostki i klasyfikacja producenta. Dedykowany profil dla danych Fenbelix.";
            }
            if (normalized.Contains("3 3 BAT"))
            {
                return "BAT: ASO, KLT, RPK/RPS oraz SMG/SMK. Profil producenta dla struktury raportowania tytoniowego.";
            }
            if (normalized.Contains("3 3 JTI"))
            {
                return "JTI: produkty, stany, VAT, jednostki i producent. Profil dla raportowania Japan Tobacco International.";
            }
            if (normalized.Contains("3 3 KP"))
            {
                return "Kompania Piwowarska: SELLEBEX, zamówienia i rozszerzone korekty. Format dla zaawansowanego raportowania KP.";
            }
            if (normalized.Contains("KP 1 7 5 NONSTOP"))
            {
                // Tested first because every NONSTOP name also contains "KP 1 7 5" and would
                // otherwise get the next text.
                return "KP 1.7.5 NonStop: MAG, ASO, SMG, ASJ, RPS, KLT i SLO. Profil z eksportem plikowym, zamówieniami i produktami konkurencji.";
            }
            if (normalized.Contains("KP 1 7 5"))
            {
                return "KP 1.7.5: MAG, ASO, SMG, ASJ, RPS, KLT i SLO. Profil KP z eksportem plikowym, zamówieniami i produktami konkurencji.";
            }
            if (normalized.Contains("NESTLE 1 8 0"))
            {
                return "Nestle 1.8.0: MAG, ASO, SMG, ASJ, RPS, KLT i SLO. Eksport plikowy z importem zamówień, bez produktów konkurencji.";
            }
            if (normalized.Contains("PARADYZ 1 8 0"))
            {
                return "Paradyż 1.8.0: MAG, ASO, SMG, ASJ, RPS, KLT i SLO. Profil raportowy bez automatycznego importu zamówień.";
            }
            if (normalized.Contains("3 3 MM"))
            {
                return "MM: sprzedaż, jednostki, rabaty i przesunięcia międzymagazynowe. Dla dystrybucji detalicznej/spożywczej.";
            }
            if (normalized.Contains("3 3 PMP"))
            {
                return "PMP/PMI: rozszerzone dane produktów, sprzedaż i stany. Profil producenta dla raportowania tytoniowego.";
            }
            if (normalized.Contains("6 0 POLMLEK"))
            {
                return "POLMLEK: format SAL/CUS/PRO z rozszerzeniami korekt i jednostek. Dla integracji nowej generacji.";
            }
            if (normalized.Contains("6 0 FENBELIX"))
            {
                return "FENBELIX 6.0: PRO, STO, SAL i CUS. Nowa struktura eksportu dla produktów, stanów, sprzedaży i klientów.";
            }
            if (normalized.Contains("6 0"))
            {
                return "Seria 6.0: SAL, CUS i PRO w nowszej strukturze. Do pełnych integracji z komunikatami nowej generacji.";
            }
            if (normalized.Contains("7 0"))
            {
                // Format_7_0, for example, normalises to "7 0" and gets this text.
                return "Format 7.0: PRO, STO, SAL i CUS. Nowszy eksport z edytowalnym symbolem magazynu i obsługą identyfikatorów KSeF.";
            }
            if (normalized.Contains("2 0 SPEC"))
            {
                // Format_2_0_Spec, the Prestige default, normalises to "2 0 SPEC" and lands here.
                return "Format 2.0 Spec: raporty globalne R1, R2 i R3 na podstawie skryptu wielu baz oraz konfiguracji WO_JALLELIX.";
            }
            // This check sits below all the "3 x" names; a name containing both "4 0" and a "3 x"
            // pattern gets the "3 x" text.
            if (normalized.Contains("4 0"))
            {
                return "Nowa uproszczona struktura: ASO, GRK, KLT, RGB, RPK/RPS i słowniki. Obsługuje RODO, anonimizację i promocje.";
            }
            if (normalized.Contains("3 1 1 MM"))
            {
                return "MM 3.1.1: dokumenty MW/MP i ruch magazynowy. Dla pełniejszej ścieżki magazynowej.";
            }
            if (normalized.Contains("3 1 1 VP"))
            {
                return "VanPur: rabaty, ceny promocyjne i SELLEBEX. Profil dla raportów z promocjami producenta.";
            }
            if (normalized.Contains("3 1 1 JZB"))
            {
                return "Jednostki zbiorcze: litraż i opakowania. Przydatny dla napojów, alkoholi i raportów wolumenowych.";
            }
            if (normalized.Contains("3 1 1"))
            {
                return "Format 3.1.1: ceny zakupu, dokumenty, korekty i rabaty. Rozszerzone raportowanie sprzedaży.";
            }
            if (normalized.Contains("3 1 0 SELLEBEX DUET"))
            {
                // DUET is tested before plain SELLEBEX and plain "3 1 0", both of which it
                // contains.
                return "SELLEBEX DUET: równoległe JM_PROD i JM_LITR. Do raportów wolumenowych i wartościowych.";
            }
            if (normalized.Contains("3 1 0 SELLEBEX"))
            {
                return "SELLEBEX: jednostki przeliczeniowe producenta i potwierdzenia SELLEBEX. Dla wymagań raportów FMCG.";
            }
            if (normalized.Contains("3 1 0"))
            {
                return "Format 3.1.0: JM_PROD, JM_LITR i kategorie wielopoziomowe. Rozszerzenie bazowego eksportu.";
            }
            if (normalized.Contains("3 0 0"))
            {
                return "Format 3.0.0: podstawowe artykuły, sprzedaż i klasyfikacja. Najprostszy wariant serii 3.x.";
            }
            if (normalized.Contains("3 3"))
            {
                // The bare "3 3" test comes last, so it catches only "3 3" names that no dedicated
                // profile above matched.
                return "Format 3.3: pełniejsza struktura dla producentów, ASO/KLT/RPS i słowniki. Baza dla profili dedykowanych.";
            }

            // Only an exactly empty name reports that no connectors are installed; an unknown
            // installed name gets the generic text.
            return connector == string.Empty
                ? "Brak zainstalowanych konektorów w katalogu aplikacji."
                : "Format zainstalowany w katalogu aplikacji. Zakres komunikatów wynika z konektora, szczegóły są w konfiguracji.";
        }

        /// <summary>
        /// The file pattern matches without regard to case on a case-insensitive file system, but
        /// the StartsWith filter is case-sensitive, so a file whose prefix differs in case is left
        /// out.
        /// </summary>
        private List<string> LoadInstalledConnectors()
        {
            // Connectors are looked up beside the assembly that contains this form, not in the
            // working directory.
            string folder = Path.GetDirectoryName(typeof(JallelixSetupWizardForm).Assembly.Location);
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
            {
                // A missing folder gives an empty list, which leaves the format combo empty and
                // every mode without a default format.
                return new List<string>();
            }

            // Connector names are file names with the "JALLELIX.Connectors." prefix removed, e.g.
            // JALLELIX.Connectors.Format_7_0.dll gives Format_7_0, sorted by the default
            // (culture-aware) string comparer.
            return Directory.GetFiles(folder, "JALLELIX.Connectors.*.dll")
                .Select(Path.GetFileNameWithoutExtension)
                .Where(name => name != null && name.StartsWith("JALLELIX.Connectors."))
                .Select(name => name.Substring("JALLELIX.Connectors.".Length))
                .OrderBy(name => name)
                .ToList();
        }

        /// <summary>
        /// Save handler: on the settings page it validates, applies and closes with OK; a failed
        /// check leaves the form open with the user's entries intact.
        /// </summary>
        private void FinishWizard()
        {
            // On the choice page Save only moves to the configuration page; nothing is validated
            // or written.
            if (currentPage == 0)
            {
                ShowConfigPage();
                return;
            }

            if (!ValidateWizard())
            {
                return;
            }

            // Settings are applied only after validation passes, and OK is set before closing so
            // the caller can tell a save from Cancel.
            ApplyWizardSettings();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Checks run in on-screen order and stop at the first failure, so the user sees one
        /// message at a time.
        /// </summary>
        private bool ValidateWizard()
        {
            // The format is required even in Start, where the combo is hidden, so with no
            // connector installed Start cannot be saved.
            if (string.IsNullOrWhiteSpace(cmbConnector.Text))
            {
                XtraMessageBox.Show("Wybierz format wymiany danych.", "Kreator WAPRO Jallelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (cmbCompany.EditValue == null)
            {
                XtraMessageBox.Show("Wybierz firmę.", "Kreator WAPRO Jallelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // A warehouse is required in every mode, including when the unified list is used and
            // this editor holds the default warehouse.
            if (cmbWarehouse.EditValue == null)
            {
                XtraMessageBox.Show("Wybierz magazyn.", "Kreator WAPRO Jallelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The unified list is checked only when the connector supports it, so a stale ticked
            // checkbox under another format is ignored.
            if (WizardConnectorSupportsUnifiedWarehouseSelection() &&
                checkUseUnifiedWarehouseSelection.Checked &&
                GetWizardSelectedWarehouseSymbols().Count == 0)
            {
                XtraMessageBox.Show("W nowej metodzie wyboru wskaż co najmniej jeden magazyn.", "Kreator WAPRO Jallelix",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Visible is tested so a hidden alternative-symbol option never blocks saving.
            if (checkUseAlternativeStoreSymbol.Visible && checkUseAlternativeStoreSymbol.Checked &&
                string.IsNullOrWhiteSpace(txtAlternativeStoreSymbol.Text))
            {
                XtraMessageBox.Show("Wprowadź alternatywny symbol magazynu albo wyłącz tę opcję.", "Kreator WAPRO Jallelix",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Product identification is required only with export on, because it is hidden
            // otherwise.
            if (checkAutoExport.Checked && (string.IsNullOrWhiteSpace(cmbProductField.Text) || string.IsNullOrWhiteSpace(txtProductValue.Text)))
            {
                XtraMessageBox.Show("Uzupełnij sposób identyfikacji produktów producenta.", "Kreator WAPRO Jallelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // messageChecks is filled only in Start with export on, so only there can this check
            // fail.
            if (selectedMode == ModeStart && checkAutoExport.Checked && !messageChecks.Any(check => check.Checked))
            {
                XtraMessageBox.Show("Wybierz przynajmniej jeden komunikat do eksportu.", "Kreator WAPRO Jallelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies every control value into the shared configuration object; company and warehouse
        /// details come from the selected lookup rows, not from a new query.
        /// </summary>
        private void ApplyWizardSettings()
        {
            JallelixConf configuration = JallelixConf.Configuration;
            // Old values are captured before any change so the warning reset below can compare
            // them.
            string previousAlternative = configuration.StoreSymbolAlternative;
            bool previousAutoImport = configuration.IsAutomatOrdersImport;
            // Marks the wizard as done and records which mode was used.
            configuration.ConfigurationWizardCompleted = true;
            configuration.ConfigurationWizardMode = selectedMode;
            configuration.ConnectorVersion = cmbConnector.Text;

            // Selected rows are read from the lookups' data sources; validation has already
            // required both edit values.
            DataRowView selectedCompany = cmbCompany.GetSelectedDataRow() as DataRowView;
            DataRowView selectedWarehouse = cmbWarehouse.GetSelectedDataRow() as DataRowView;
            configuration.CompanyName = selectedCompany != null ? Convert.ToString(selectedCompany["NAZWA"]) : string.Empty;
            // NIP, store name and place keep their old values when no row is found, while company
            // name and symbol are blanked, which IsConfigurationMissing later reports.
            configuration.CompanyNIP = selectedCompany != null ? Convert.ToString(selectedCompany["NIP"]) : configuration.CompanyNIP;
            configuration.StoreSymbol = selectedWarehouse != null ? Convert.ToString(selectedWarehouse["SYMBOL"]) : string.Empty;
            configuration.StoreName = selectedWarehouse != null ? Convert.ToString(selectedWarehouse["NAZWA"]) : configuration.StoreName;
            configuration.StorePlace = selectedWarehouse != null ? Convert.ToString(selectedWarehouse["LOKALIZACJA"]) : configuration.StorePlace;

            configuration.ProductFieldIdent = cmbProductField.Text;
            // Only the value is trimmed; the field name is saved as typed.
            configuration.ValueIdentProducts = txtProductValue.Text.Trim();
            switch (cmbProductMethod.SelectedIndex)
            {
                case 1:
                    configuration.MethodIdentProducts = JallelixConf.MethodsIdentField.Equal;
                    break;
                case 2:
                    configuration.MethodIdentProducts = JallelixConf.MethodsIdentField.Separated;
                    break;
                default:
                    configuration.MethodIdentProducts = JallelixConf.MethodsIdentField.Like;
                    break;
            }

            configuration.IsAutomatReportsExport = checkAutoExport.Checked;
            configuration.IsAutomatOrdersImport = checkAutoImport.Checked;
            // Saved from the check even when unified selection hides it.
            configuration.AllStoreExport = checkAllStores.Checked;
            // Recomputed as in validation, so a ticked check under a format without unified
            // support is saved as off.
            bool unified = WizardConnectorSupportsUnifiedWarehouseSelection() && checkUseUnifiedWarehouseSelection.Checked;
            configuration.UseUnifiedWarehouseSelection = unified;
            // With unified off, the saved list and scope are left as they were so switching back
            // restores them.
            if (unified)
            {
                List<string> selected = GetWizardSelectedWarehouseSymbols();
                configuration.SelectedStoreSymbols = selected;
                // Ticking every listed warehouse saves the open-ended scope that also covers
                // warehouses added later; ticking some saves an explicit list, e.g. 3 of 3 gives
                // All, 2 of 3 gives Selected.
                configuration.WarehouseScope = selected.Count > 0 && selected.Count == cmbWarehouseSelection.Properties.Items.Count
                    ? JALLELIX.Common.Types.WarehouseSelectionScope.All
                    : JALLELIX.Common.Types.WarehouseSelectionScope.Selected;
            }
            if (checkUseAlternativeStoreSymbol.Visible)
            {
                // Unticking saves an empty symbol, which turns the option off.
                configuration.StoreSymbolAlternative = checkUseAlternativeStoreSymbol.Checked
                    ? txtAlternativeStoreSymbol.Text.Trim()
                    : string.Empty;
            }
            // The dismissed order warning is re-armed whenever the alternative symbol changes or
            // automatic order import is newly switched on.
            if (!string.Equals(previousAlternative, configuration.StoreSymbolAlternative, StringComparison.Ordinal) ||
                (!previousAutoImport && configuration.IsAutomatOrdersImport))
            {
                // E.g. changing the symbol from A to B, or import going from off to on, resets
                // both values; switching import off keeps them.
                configuration.SuppressStoreSymbolAlternativeOrderWarning = false;
                configuration.StoreSymbolAlternativeOrderWarningValue = string.Empty;
            }
            configuration.AllProducentsExport = checkAllProducers.Checked;
            configuration.CanExportCompetitionProducts = checkCompetition.Checked;

            // Start saves the SelectedDate client range; every other mode saves CurrentDate.
            configuration.ClientExportRangeType = selectedMode == ModeStart
                ? JallelixConf.ClientExportRangeTypes.SelectedDate
                : JallelixConf.ClientExportRangeTypes.CurrentDate;

            // A null schedule is replaced by an empty list, which the next step then fills.
            if (configuration.ExportDays == null)
            {
                configuration.ExportDays = new List<DayOfWeek>();
            }

            // An empty export schedule becomes every day of the week; an existing schedule is
            // never overwritten.
            if (configuration.ExportDays.Count == 0)
            {
                configuration.ExportDays.AddRange(new[]
                {
                    DayOfWeek.Monday,
                    DayOfWeek.Tuesday,
                    DayOfWeek.Wednesday,
                    DayOfWeek.Thursday,
                    DayOfWeek.Friday,
                    DayOfWeek.Saturday,
                    DayOfWeek.Sunday
                });
            }

            // Only Start saves a file-kind list; other modes clear it so format definitions decide
            // the messages.
            configuration.UseConfigurationWizardFileKinds = selectedMode == ModeStart;
            configuration.ConfigurationWizardFileKinds = selectedMode == ModeStart
                ? GetStartFileKindsToSave()
                : new List<string>();
            // Everything is kept in memory until this single save, so a failure earlier in the
            // method writes nothing.
            configuration.SaveToFile();
        }

        /// <summary>
        /// Returns the ticked kind codes in panel order, e.g. unticking SMG saves just ASO;
        /// validation ensures at least one is ticked in Start with export on.
        /// </summary>
        private List<string> GetStartFileKindsToSave()
        {
            // With export off, or outside Start, the defaults ASO and SMG are saved even though no
            // checks were shown.
            if (checkAutoExport.Checked && messageChecks.Count > 0)
            {
                return messageChecks
                    .Where(check => check.Checked)
                    .Select(check => check.Tag.ToString())
                    .ToList();
            }

            // The returned list is a new instance each call.
            return GetDefaultMessageKinds(cmbConnector.Text);
        }
    }
}
