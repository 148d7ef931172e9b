/*
 * Starts the setup wizard's Main on an STA thread in a per-test temporary folder whose conf.xml
 * the test writes, and plays the user through a WinForms timer. Each tick records and closes a
 * message box, hands the next step the open wizard, or closes the wizard after the last step.
 * Steps reach the wizard's private controls by reflection through Field and Pick. After the thread
 * ends, the test checks conf.xml, the collected messages or the layout values the steps captured.
 * The ShouldRun theory calls the static decision directly after loading conf.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using JALLELIX.Common;
using WF_EBIE;
using Xunit;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The setup wizard (WF_EBIE.exe) started as a user starts it, in a temporary folder that holds
    /// its conf.xml; needs a display (xvfb-run) and the stand-in.
    /// </summary>
    public sealed class WizardTests : IDisposable
    {
        /// <summary>
        /// Captured at type initialization, before the constructor changes the working folder, so
        /// Dispose can restore it.
        /// </summary>
        private static readonly string BinFolder = JallelixConf.WorkingFolder;
        private readonly string root = Path.Combine(Path.GetTempPath(), "jallelix-wizard-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> messages = new List<string>();

        public WizardTests()
        {
            Directory.CreateDirectory(root);
            // xUnit builds a new instance for each test, so every test gets its own folder as
            // working folder, and conf.xml is read and saved there.
            JallelixConf.WorkingFolder = root;
        }

        public void Dispose()
        {
            JallelixConf.WorkingFolder = BinFolder;
            Directory.Delete(root, true);
        }

        [Fact]
        public void BusinessModeWritesTheChosenFormatCompanyWarehouseAndCriterion()
        {
            WriteConf(Database());
            string[] warehouses = null;

            Start("2",
                f => Pick(f, "cmbCompany", "Hurtownia Testowa"),
                f =>
                {
                    // Read in the step after the company is picked; the list items are turned into
                    // their display texts through GetItemText.
                    warehouses = Field<LookUpEdit>(f, "cmbWarehouse").Items.Cast<object>().Select(Field<LookUpEdit>(f, "cmbWarehouse").GetItemText).ToArray();
                    Pick(f, "cmbWarehouse", "MAG");
                    Field<ComboBoxEdit>(f, "cmbConnector").Text = "Format_4_0";
                    Field<CheckEdit>(f, "checkAutoExport").Checked = true;
                    Field<ComboBoxEdit>(f, "cmbProductField").Text = "Producent";
                    Field<TextEdit>(f, "txtProductValue").Text = "Alfa";
                    // Index 1 of the method list is the choice saved as Equal in conf.xml below.
                    Field<ComboBoxEdit>(f, "cmbProductMethod").SelectedIndex = 1;
                    Field<SimpleButton>(f, "btnFinish").PerformClick();
                });

            // An empty list means no message box opened during the save.
            Assert.Empty(messages);
            Assert.Equal(new[] { "MAG", "MAG2" }, warehouses);
            XElement conf = XElement.Load(Path.Combine(root, "conf.xml"));
            Assert.Equal("Format_4_0", (string)conf.Element("ConnectorVersion"));
            Assert.Equal("Hurtownia Testowa", (string)conf.Element("CompanyName"));
            Assert.Equal("5260001122", (string)conf.Element("CompanyNIP"));
            Assert.Equal("MAG", (string)conf.Element("StoreSymbol"));
            Assert.Equal("Producent|Alfa|Equal", conf.Element("ProductFieldIdent").Value + "|" + conf.Element("ValueIdentProducts").Value + "|" + conf.Element("MethodIdentProducts").Value);
            // The steps never touch the client range, so CurrentDate is what the save writes on
            // its own.
            Assert.Equal("CurrentDate", (string)conf.Element("ClientExportRangeType"));
            Assert.Equal("2", (string)conf.Element("ConfigurationWizardMode"));
        }

        [Fact]
        public void SaveIsRefusedWithAMessageUntilEachRequiredChoiceIsMade()
        {
            WriteConf(Database());

            // Each save attempt is refused with one message box, which is read before the next
            // step runs. The next step then makes the choice that message asked for, so four
            // attempts give four messages in this order.
            Start("1",
                f => Field<SimpleButton>(f, "btnFinish").PerformClick(),
                f =>
                {
                    Pick(f, "cmbCompany", "Hurtownia Testowa");
                    Field<SimpleButton>(f, "btnFinish").PerformClick();
                },
                f =>
                {
                    Pick(f, "cmbWarehouse", "MAG");
                    Field<CheckEdit>(f, "checkAutoExport").Checked = true;
                    Field<SimpleButton>(f, "btnFinish").PerformClick();
                },
                f =>
                {
                    Field<TextEdit>(f, "txtProductValue").Text = "Alfa";
                    // Unchecking every check box of the panel leaves no message chosen for export,
                    // which gives the last refusal.
                    foreach (CheckEdit check in Field<FlowLayoutPanel>(f, "messagesPanel").Controls)
                        check.Checked = false;
                    Field<SimpleButton>(f, "btnFinish").PerformClick();
                });

            Assert.Equal(new[] { "Wybierz firmę.", "Wybierz magazyn.", "Uzupełnij sposób identyfikacji produktów producenta.", "Wybierz przynajmniej jeden komunikat do eksportu." }, messages);
            // The missing ConnectorVersion shows that none of the refused saves wrote the
            // settings.
            Assert.DoesNotContain("<ConnectorVersion>", File.ReadAllText(Path.Combine(root, "conf.xml")));
        }

        [Fact]
        public void PrestigeModeShowsTheCompanyRowBelowTheFormatRow()
        {
            // A variant count of 3 lets mode 3 be shown; positions are read in the step and
            // compared after the thread ends.
            WriteConf(Database().Concat(new[] { new XElement("ConfigurationWizardVariantCount", "3") }).ToArray());
            int formatBottom = 0, companyTop = 0, warehouseTop = 0;

            Start("3", f =>
            {
                formatBottom = Field<LabelControl>(f, "lblFormatDescription").Bottom;
                companyTop = Field<LabelControl>(f, "lblCompanyLabel").Top;
                warehouseTop = Field<LookUpEdit>(f, "cmbWarehouse").Top;
            });

            Assert.True(companyTop >= formatBottom && warehouseTop >= formatBottom, companyTop + "/" + warehouseTop + " above " + formatBottom);
        }

        [Fact]
        public void ModeGivenAtStartShowsTheSaveButton()
        {
            WriteConf(Database());
            int footerWidth = 0, saveRight = 0;

            Start("1", f =>
            {
                footerWidth = Field<FlowLayoutPanel>(f, "footerButtons").Width;
                saveRight = Field<SimpleButton>(f, "btnFinish").Right;
            });

            // The save button's right edge must not pass the footer's width, so the button is not
            // cut off.
            Assert.True(saveRight <= footerWidth, saveRight + " > " + footerWidth);
        }

        [Theory]
        [InlineData(false, "2", true, 1, false)]
        [InlineData(true, "2", false, 1, true)]
        [InlineData(true, "2", false, 3, false)]
        [InlineData(true, "3", false, 3, true)]
        [InlineData(true, "2", false, null, false)]
        [InlineData(true, "2", true, null, true)]
        public void ShouldRunFollowsTheSwitchTheRequestAndMissingSettings(bool enabled, string variants, bool missing, int? mode, bool expected)
        {
            // Traced cases: when disabled it gives false even with settings missing. Mode 1 with
            // two variants gives true, while mode 3 needs a variant count of 3. With no mode, only
            // missing settings make it run.
            var settings = new List<XElement>
            {
                new XElement("ConfigurationWizardEnabled", enabled ? "true" : "false"),
                new XElement("ConfigurationWizardVariantCount", variants)
            };
            if (!missing)
                settings.AddRange(new[] { new XElement("ConnectorVersion", "Format_4_0"), new XElement("CompanyName", "Hurtownia Testowa"), new XElement("StoreSymbol", "MAG"), new XElement("ProductFieldIdent", "Producent"), new XElement("ValueIdentProducts", "Alfa") });
            WriteConf(settings.ToArray());
            // ShouldRun works on the settings loaded here from the conf.xml just written in the
            // working folder.
            JallelixConf.LoadFromFile();

            Assert.Equal(expected, JallelixSetupWizardForm.ShouldRun(mode));
        }

        private static XElement[] Database()
        {
            // StandIn.Start sets ServerName and DBName in the configuration, and they are copied
            // into conf.xml so the wizard reaches the database.
            StandIn.Start();
            return new[] { new XElement("ServerName", JallelixConf.Configuration.ServerName), new XElement("DBName", JallelixConf.Configuration.DBName) };
        }

        private void WriteConf(params XElement[] settings)
        {
            new XElement("Configuration", settings).Save(Path.Combine(root, "conf.xml"));
        }

        /// <summary>
        /// Runs the start with the argument on a UI thread; each step gets the open wizard in turn,
        /// a message box is read and closed, and the wizard is cancelled after the last step.
        /// </summary>
        private void Start(string mode, params Action<JallelixSetupWizardForm>[] steps)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                int step = 0;
                // A WinForms timer ticks on this thread's message loop, so it fires only once Main
                // is running its forms, and all work inside a tick runs on the UI thread.
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
                    // Any open form other than the wizard is taken for a message box; its single
                    // Label is recorded and setting DialogResult closes it.
                    Form message = forms.FirstOrDefault(f => !(f is JallelixSetupWizardForm));
                    JallelixSetupWizardForm wizard = forms.OfType<JallelixSetupWizardForm>().FirstOrDefault();
                    if (message != null)
                    {
                        messages.Add(message.Controls.OfType<Label>().Single().Text);
                        message.DialogResult = DialogResult.OK;
                    }
                    else if (wizard != null && wizard.Visible)
                    {
                        // Steps advance only while no message is open and the wizard is visible,
                        // one per 300 ms tick, so a message raised by a step is read before the
                        // next step.
                        if (step < steps.Length)
                            wizard.BeginInvoke(steps[step++], wizard);
                        else
                            wizard.Close();
                    }
                };
                timer.Start();
                try
                {
                    Program.Main(new[] { mode });
                }
                catch (Exception ex)
                {
                    // The exception is kept and asserted on the test thread, so it shows up as a
                    // test failure.
                    error = ex;
                }
                timer.Dispose();
            });
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The two-minute limit ends the test if the wizard never closes.
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the wizard did not close");
            Assert.Null(error);
        }

        private static void Pick(JallelixSetupWizardForm wizard, string name, string text)
        {
            LookUpEdit edit = Field<LookUpEdit>(wizard, name);
            // FindStringExact gives the index of the item whose display text matches exactly.
            edit.SelectedIndex = edit.FindStringExact(text);
        }

        private static T Field<T>(JallelixSetupWizardForm wizard, string name)
        {
            // Reads a private instance field of the wizard by name.
            return (T)typeof(JallelixSetupWizardForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
        }
    }
}
