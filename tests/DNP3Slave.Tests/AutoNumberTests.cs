/*
 * Tests two dialog classes, both named AutoNumber, from the assemblies aliased DNP001 and DNP004.
 * The first is used for DNP point codes and the second for Modbus codes with a start number and a
 * step. ShowDialog blocks until the dialog closes, so Drive arms a one-shot timer first. Its tick
 * picks a code and ends with a button click or Close, which sets the result. The dialog's Type,
 * InitNumber and IncBy are read only after it has closed.
 */
extern alias DNP001;
extern alias DNP004;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ComboItem = DNP004::DNP3Slave.ComboBoxItem<string>;
using DnpAutoNumber = DNP001::DNP3Slave.AutoNumber;
using ModbusAutoNumber = DNP004::DNP3Slave.AutoNumber;

namespace DNP3Slave.Tests
{
	// Each test shows the dialog modally and acts on it from a timer that ticks inside the modal loop.
	public class AutoNumberTests
	{
		static DialogResult Drive(Form dialog, Action act)
		{
			var timer = new Timer { Interval = 100 };
			// The timer stops itself before acting, so the action runs once even if it blocks for
			// a while.
			timer.Tick += (s, e) => { timer.Stop(); act(); };
			timer.Start();
			return dialog.ShowDialog();
		}

		/// <summary>
		/// Searches nested controls too, and Single fails the test if the name is missing or
		/// repeated.
		/// </summary>
		static T Find<T>(Form dialog, string name) where T : Control => (T)dialog.Controls.Find(name, true).Single();

		static void Choose(Form dialog, string code)
		{
			var type = Find<ComboBox>(dialog, "ADNType");
			Assert.Equal("All Data Types", type.SelectedItem.ToString());
			// A pick list: no typed text can leave OK without a selected item.
			Assert.Equal(ComboBoxStyle.DropDownList, type.DropDownStyle);
			// Each item holds display text and a code, and the item is picked by its code.
			type.SelectedItem = type.Items.Cast<ComboItem>().Single(i => i.ValueMember == code);
		}

		[Fact]
		public void DnpOkReturnsChosenCodeAndOnes()
		{
			using (var dialog = new DnpAutoNumber())
			{
				var result = Drive(dialog, () => { Choose(dialog, "CNT"); Find<Button>(dialog, "ADNoKButtton").PerformClick(); });
				Assert.Equal(DialogResult.OK, result);
				Assert.Equal("CNT", dialog.Type);
				// The DNP dialog returns 1 for both start and step without the test setting them.
				Assert.Equal(1, dialog.InitNumber);
				Assert.Equal(1, dialog.IncBy);
			}
		}

		[Fact]
		public void ModbusOkReturnsCodeStartAndStep()
		{
			using (var dialog = new ModbusAutoNumber())
			{
				var result = Drive(dialog, () =>
				{
					Choose(dialog, "INTUO");
					var init = Find<NumericUpDown>(dialog, "ADNInitialNumber");
					// The start box accepts 0 through 1024 and the step box refuses 0, so
					// out-of-range values throw from NumericUpDown.
					Assert.Throws<ArgumentOutOfRangeException>(() => init.Value = 1025);
					init.Value = 0;
					init.Value = 1024;
					var step = Find<NumericUpDown>(dialog, "ADNIncreasedBy");
					Assert.Throws<ArgumentOutOfRangeException>(() => step.Value = 0);
					step.Value = 5;
					Find<Button>(dialog, "ADNoKButtton").PerformClick();
				});
				Assert.Equal(DialogResult.OK, result);
				Assert.Equal("INTUO", dialog.Type);
				Assert.Equal(1024, dialog.InitNumber);
				Assert.Equal(5, dialog.IncBy);
			}
		}

		[Fact]
		public void CancelLeavesValuesUnset()
		{
			using (var dnp = new DnpAutoNumber())
			using (var modbus = new ModbusAutoNumber())
			{
				Assert.Equal(DialogResult.Cancel, Drive(dnp, () => { Choose(dnp, "DI"); Find<Button>(dnp, "ADNCancelButton").PerformClick(); }));
				Assert.Equal(DialogResult.Cancel, Drive(modbus, () => { Choose(modbus, "SFI"); Find<Button>(modbus, "ADNCancelButton").PerformClick(); }));
				Assert.Null(dnp.Type);
				// Both numbers stay 0 after a cancel, so their sum is 0.
				Assert.Equal(0, dnp.InitNumber + dnp.IncBy);
				Assert.Null(modbus.Type);
				Assert.Equal(0, modbus.InitNumber + modbus.IncBy);
			}
		}

		[Fact]
		public void DnpNumberBoxesShowTheirInformation()
		{
			using (var dialog = new DnpAutoNumber())
			{
				var captions = new List<string>();
				// OnClick is protected, so it is called through reflection to raise a click on
				// each number box the way a user click would.
				var onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
				var closer = new Timer { Interval = 200 };
				// Each click shows a modal box that blocks the action. The closer ticks in that
				// box's loop, records every other open form's caption and closes it so the next
				// step can run.
				closer.Tick += (s, e) =>
				{
					foreach (var f in Application.OpenForms.Cast<Form>().ToArray())
						if (f != dialog) { captions.Add(f.Text); f.Close(); }
				};
				Drive(dialog, () =>
				{
					closer.Start();
					onClick.Invoke(Find<NumericUpDown>(dialog, "ADNInitialNumber"), new object[] { EventArgs.Empty });
					onClick.Invoke(Find<NumericUpDown>(dialog, "ADNIncreasedBy"), new object[] { EventArgs.Empty });
					closer.Stop();
					dialog.Close();
				});
				Assert.Equal(new[] { "Information", "Information" }, captions);
			}
		}
	}
}
