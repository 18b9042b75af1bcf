/*
 * Tests drive the whole program through its window. run starts Form1.Main on an STA thread, and a
 * timer hands the main form to each test's job. An open dialog blocks the job, so answer must be
 * called before the step that opens one. Its timer keeps ticking inside the dialog's modal loop
 * and acts on the dialog as a user would.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace PSPPhoto.Tests
{
	//Each test starts the program as its users do (Form1.Main) and answers its dialogs as a user would.
	public class JobTests
	{
		/// <summary>
		/// This holds the first exception raised by a job or an answer, and ?? drops any later
		/// ones. run rethrows it after the program closes.
		/// </summary>
		static Exception failure;
		/// <summary>
		/// Dialogs already handed to an answer are compared by reference. This lets a second
		/// waiting timer skip the dialog that is still open and wait for the next one.
		/// </summary>
		static ArrayList answered = new ArrayList();
		/// <summary>
		/// The current run's fresh temporary directory is also made the current directory, so the
		/// program's relative paths land in it.
		/// </summary>
		static string work;

		//runs job in the program's window, in a fresh working directory, then closes the program
		static void run(Action<Form1> job)
		{
			failure = null;
			work = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(work);
			Directory.SetCurrentDirectory(work);
			// Main blocks in the program's message loop until the window closes, so it runs on its
			// own thread while this thread waits.
			Thread ui = new Thread(() =>
			{
				// This timer is created on the UI thread before Main runs. It ticks only once
				// Main's message loop is running, and by then the main window exists.
				System.Windows.Forms.Timer start = new System.Windows.Forms.Timer();
				start.Tick += (s, e) =>
				{
					start.Stop();
					Form1 f = (Form1) Application.OpenForms[0];
					try { job(f); }
					catch (Exception x) { failure = failure ?? x; }
					// Disposing the main window ends its message loop, so Main returns. A job that
					// has already closed the window, like the exit test, leaves it as it is.
					if (!f.IsDisposed) f.Dispose();
				};
				start.Start();
				typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			});
			// The thread is a background thread, so a program that never closes cannot keep the
			// test process alive after the join times out.
			ui.IsBackground = true;
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(ui.Join(60000), "the program did not close");
			// Capture keeps the original stack trace when the exception is rethrown on the test
			// thread.
			if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
		}

		//answers the next modal dialog that shows
		static System.Windows.Forms.Timer answer(Action<Form> user)
		{
			// The timer belongs to the thread that calls answer, which is the UI thread, and it
			// keeps ticking while a ShowDialog modal loop runs there.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Tick += (s, e) =>
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open.Modal && open.Visible && !answered.Contains(open))
					{
						// The timer stops before the callback runs, so the callback runs only
						// once, even if it opens further dialogs.
						t.Stop();
						answered.Add(open);
						try { user(open); }
						catch (Exception x) { failure = failure ?? x; open.Close(); }
						return;
					}
				}
			};
			t.Start();
			return t;
		}

		/// <summary>
		/// This is a depth-first search of the parent's descendants in Controls order; the parent
		/// itself is not tested. It returns null when nothing matches.
		/// </summary>
		static Control find(Control parent, Predicate<Control> wanted)
		{
			foreach (Control c in parent.Controls)
			{
				if (wanted(c)) return c;
				Control inner = find(c, wanted);
				if (inner != null) return inner;
			}
			return null;
		}

		/// <summary>
		/// If no button matches, the cast gives null and PerformClick throws, and answer records
		/// that exception as the failure.
		/// </summary>
		static void press(Form dialog, string text)
		{
			((Button) find(dialog, c => c is Button && c.Text == text)).PerformClick();
		}

		//the "File name" box of Mono's file dialogs
		static ComboBox fileName(Form dialog)
		{
			return (ComboBox) find(dialog, c => c is ComboBox && ((ComboBox) c).DropDownStyle == ComboBoxStyle.DropDown);
		}

		static string message(Form box)
		{
			//where Mono's MessageBox keeps its text
			return (string) box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
		}

		static Bitmap picture(Form1 f, string name)
		{
			return (Bitmap) ((PictureBox) f.Controls[name]).Image;
		}

		static int pixel(Form1 f, int x, int y)
		{
			// ToArgb compares colors by value, because Color's own equality also compares names.
			return picture(f, "frontPicture").GetPixel(x, y).ToArgb();
		}

		//a red 100x50 photo, chosen in the open dialog of the Load button
		static string loadImage(Form1 f)
		{
			string source = Path.Combine(work, "photo.png");
			Bitmap photo = new Bitmap(100, 50);
			Graphics.FromImage(photo).Clear(Color.Red);
			photo.Save(source, ImageFormat.Png);
			// The answer is set up before the click, because the click blocks in the open dialog
			// until this answer presses Open.
			answer(open => { fileName(open).Text = source; press(open, "Open"); });
			((Button) f.Controls["loadBtn"]).PerformClick();
			return source;
		}

		[Fact]
		public void startOpensTheWindow()
		{
			run(f =>
			{
				Assert.Equal("Photo Formatter", f.Text);
				// The three top menus are joined so that one assertion checks all of them; & marks
				// each access key.
				Assert.Equal("&File &Actions &Help", f.Menu.MenuItems[0].Text + " " + f.Menu.MenuItems[1].Text + " " + f.Menu.MenuItems[2].Text);
				Assert.Equal("100%", f.Controls["zoomLabel"].Text);
				Assert.NotNull(((Button) f.Controls["saveToPspBtn"]).Image);
			});
		}

		[Fact]
		public void loadCentresTheImageAndFadesTheRest()
		{
			run(f =>
			{
				loadImage(f);
				// (240, 136) is the centre of a 480 by 272 frame, the size the saved files have.
				// The 100 by 50 photo centred there covers x 190 to 289, so x 100 shows
				// background.
				Assert.Equal(Color.Red.ToArgb(), pixel(f, 240, 136));
				Assert.Equal(Color.White.ToArgb(), pixel(f, 100, 136));
				Bitmap back = picture(f, "backPicture");
				Color faded = back.GetPixel(back.Width / 2, back.Height / 2);
				// Red stays at 255 while green rises to about half, so the colour is red lightened
				// toward white.
				Assert.Equal(255, faded.R);
				Assert.InRange(faded.G, 120, 135);
			});
		}

		[Fact]
		public void zoomStepsBetweenTenAndHundredPercent()
		{
			run(f =>
			{
				Button zoomOut = (Button) f.Controls["zoomOutBtn"];
				//with nothing loaded yet
				zoomOut.PerformClick();
				loadImage(f);
				// At 66% the photo is 66 by 33 and spans x 207 to 272 around 240. So x 195, which
				// is red at 100%, turns white.
				zoomOut.PerformClick();
				Assert.Equal("66%", f.Controls["zoomLabel"].Text);
				Assert.Equal(Color.White.ToArgb(), pixel(f, 195, 136));
				// Twenty steps are more than either limit needs, so the loops end clamped at 10%
				// and at 100%.
				for (int i = 0; i < 20; i++) zoomOut.PerformClick();
				Assert.Equal("10%", f.Controls["zoomLabel"].Text);
				for (int i = 0; i < 20; i++) f.Menu.MenuItems[1].MenuItems[0].PerformClick();
				Assert.Equal("100%", f.Controls["zoomLabel"].Text);
				Assert.Equal(Color.Red.ToArgb(), pixel(f, 195, 136));
			});
		}

		[Fact]
		public void dragMovesTheImage()
		{
			run(f =>
			{
				loadImage(f);
				Assert.Equal(Color.White.ToArgb(), pixel(f, 315, 150));
				PictureBox front = (PictureBox) f.Controls["frontPicture"];
				// OnMouseDown and OnMouseMove are protected, so reflection raises them. The drag
				// moves 30 right and 20 down.
				foreach (object[] e in new object[][] { new object[] { "OnMouseDown", 100, 100 }, new object[] { "OnMouseMove", 130, 120 } })
				{
					typeof(Control).GetMethod((string) e[0], BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(front, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int) e[1], (int) e[2], 0) });
				}
				// The photo moves from x 190 to 289, y 111 to 160, to x 220 to 319, y 131 to 180,
				// which now covers (315, 150).
				Assert.Equal(Color.Red.ToArgb(), pixel(f, 315, 150));
			});
		}

		[Fact]
		public void resizeDrawsThePreviewAgain()
		{
			run(f =>
			{
				loadImage(f);
				// Setting Size has no visible effect on a maximized window, so the window is
				// restored first.
				f.WindowState = FormWindowState.Normal;
				f.Size = new Size(900, 600);
				PictureBox back = (PictureBox) f.Controls["backPicture"];
				// A back image with the control's new size shows that the preview was drawn again.
				Assert.Equal(back.Size, back.Image.Size);
				Assert.Equal(255, ((Bitmap) back.Image).GetPixel(back.Width / 2, back.Height / 2).R);
			});
		}

		[Fact]
		public void saveAsWritesTheFramedJpeg()
		{
			run(f =>
			{
				bool shown = false;
				// Any dialog from the save button would block PerformClick, so this timer would
				// catch it before the click returned.
				System.Windows.Forms.Timer none = answer(open => { shown = true; open.Close(); });
				((Button) f.Controls["saveBtn"]).PerformClick();
				none.Stop();
				Assert.False(shown);
				loadImage(f);
				string proposed = null;
				answer(open => { proposed = fileName(open).Text; press(open, "Save"); });
				f.Menu.MenuItems[0].MenuItems[1].PerformClick();
				// The proposed name comes from photo.png, with _psp added and a jpg extension.
				Assert.EndsWith("photo_psp.jpg", proposed);
				using (Image saved = Image.FromFile(Path.Combine(work, "photo_psp.jpg")))
				{
					Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
					Assert.Equal(new Size(480, 272), saved.Size);
				}
			});
		}
	
		[Fact]
		public void quickSaveWritesToThePspDrive()
		{
			// With PSP_DRIVE set to e, System.Management reports drive e as removable, with the
			// working directory's free space. It reports no values for the other drives.
			Environment.SetEnvironmentVariable("PSP_DRIVE", "e");
			myRegistry.setKey("quicknotify", "off");
			try
			{
				run(f =>
				{
					Directory.CreateDirectory("e:\\PSP");
					loadImage(f);
					Button quickSave = (Button) f.Controls["saveToPspBtn"];
					quickSave.PerformClick();
					using (Image saved = Image.FromFile(Path.Combine(work, "e:\\PSP\\PHOTO\\photo.jpg")))
					{
						Assert.Equal(new Size(480, 272), saved.Size);
					}
					myRegistry.deleteKey("quicknotify");
					string said = null;
					answer(open => { said = message(open); open.Close(); });
					quickSave.PerformClick();
					Assert.Equal("Saved", said);
					// The PSP paths land as plain file names inside work, and two of them means
					// the second quick save got a new name instead of overwriting the first.
					string[] onPsp = Array.FindAll(Directory.GetFiles(work), name => Path.GetFileName(name).StartsWith("e:\\PSP\\PHOTO\\"));
					Assert.Equal(2, onPsp.Length);
				});
			}
			finally
			{
				// These are reset in finally, so a failing test leaves no PSP drive or setting
				// behind for later tests.
				Environment.SetEnvironmentVariable("PSP_DRIVE", null);
				myRegistry.deleteKey("quicknotify");
			}
		}

		[Fact]
		public void quickSaveWithoutPspSaysNotFound()
		{
			run(f =>
			{
				loadImage(f);
				string said = null;
				answer(open => { said = message(open); open.Close(); });
				// PSP_DRIVE is unset here, so every drive reports no type and the program finds no
				// PSP.
				f.Menu.MenuItems[0].MenuItems[2].PerformClick();
				Assert.StartsWith("PSP Not found", said);
				// Only photo.png is in work, so nothing was saved.
				Assert.Single(Directory.GetFiles(work));
			});
		}

		[Fact]
		public void confirmationSettingIsStoredAndFollowed()
		{
			run(f =>
			{
				// notifyQuicksave is private, so reflection calls it to check how the stored
				// setting is read.
				MethodInfo notifyQuicksave = typeof(Form1).GetMethod("notifyQuicksave", BindingFlags.NonPublic | BindingFlags.Instance);
				MenuItem confirmation = f.Menu.MenuItems[1].MenuItems[5];
				answer(open => { ((CheckBox) open.Controls["quickNotifyBox"]).Checked = false; press(open, "OK"); });
				confirmation.PerformClick();
				Assert.NotNull(myRegistry.getKey("quicknotify"));
				Assert.False((bool) notifyQuicksave.Invoke(f, null));
				answer(open =>
				{
					CheckBox box = (CheckBox) open.Controls["quickNotifyBox"];
					// The dialog opened again shows the stored off value.
					Assert.False(box.Checked);
					box.Checked = true;
					press(open, "OK");
				});
				confirmation.PerformClick();
				Assert.Null(myRegistry.getKey("quicknotify"));
				Assert.True((bool) notifyQuicksave.Invoke(f, null));
			});
		}

		[Fact]
		public void registrationStoresAndRefusesAWrongPair()
		{
			try
			{
				run(f =>
				{
					string said = null;
					answer(open =>
					{
						open.Controls["emailBox"].Text = "someone@example.com";
						open.Controls["keyBox"].Text = "0123456789abcdef0123456789abcdef";
						// This answer is set up inside the first one, after the registration
						// dialog is already in answered, so it waits for the message box that
						// follows OK.
						answer(box => { said = message(box); box.Close(); });
						press(open, "OK");
					});
					f.Menu.MenuItems[1].MenuItems[6].PerformClick();
					Assert.Contains("does not match", said);
					// The pair is stored even though it was refused.
					Assert.Equal("someone@example.com", myRegistry.getKey("email"));
					Assert.Equal("0123456789abcdef0123456789abcdef", myRegistry.getKey("key"));
				});
			}
			finally
			{
				myRegistry.deleteKey("email");
				myRegistry.deleteKey("key");
			}
		}

		[Fact]
		public void captionDialogGivesTheEditedText()
		{
			run(f =>
			{
				caption c = new caption("old");
				answer(open =>
				{
					Assert.Equal("old", open.Controls["captionBox"].Text);
					open.Controls["captionBox"].Text = "new\nlines";
					press(open, "OK");
				});
				Assert.Equal(DialogResult.OK, c.ShowDialog(f));
				Assert.Equal("new\nlines", c.getText());
			});
		}

		[Fact]
		public void colorsDialogStoresWhatLoadColorsReads()
		{
			try
			{
				run(f =>
				{
					answer(open =>
					{
						Assert.Equal(Color.Blue.ToArgb(), open.Controls["captionBtn"].BackColor.ToArgb());
						// Setting BackColor directly skips the color dialog; OK exports whatever
						// color the button shows.
						open.Controls["captionBtn"].BackColor = Color.FromArgb(10, 20, 30);
						((NumericUpDown) open.Controls["topacityBox"]).Value = 200;
						press(open, "OK");
					});
					new colors().ShowDialog(f);
					Assert.Equal("10|20|30", myRegistry.getKey("caption"));
					// Nothing was stored beforehand, so the background keeps its White default,
					// exported as 255|255|255.
					Assert.Equal("255|255|255", myRegistry.getKey("background"));
					Assert.Equal("128 200", myRegistry.getKey("copacity") + " " + myRegistry.getKey("topacity"));
				});
			}
			finally
			{
				foreach (string name in new string[] { "background", "caption", "text", "copacity", "topacity" }) myRegistry.deleteKey(name);
			}
		}

		[Fact]
		public void unregisteredColorsShowDonate()
		{
			run(f =>
			{
				Form shown = null;
				answer(open => { shown = open; press(open, "OK"); });
				((Button) f.Controls["changeColorsBtn"]).PerformClick();
				// With no registration stored, the colors button shows the donate notice instead
				// of the colors dialog.
				Assert.IsType<donate>(shown);
			});
		}

		[Fact]
		public void captionFormatDialogSetsLocationFontAndAlignment()
		{
			run(f =>
			{
				Font font = new Font("Arial", 8);
				captionFormat c = new captionFormat("Bottom", font, StringAlignment.Near);
				answer(open =>
				{
					ComboBox location = (ComboBox) open.Controls["locationBox"];
					Assert.Equal("Bottom", location.Text);
					location.SelectedItem = "Left";
					((ComboBox) open.Controls["alignmentBox"]).SelectedItem = StringAlignment.Far;
					press(open, "OK");
				});
				Assert.Equal(DialogResult.OK, c.ShowDialog(f));
				Assert.Equal("Left", c.location);
				// The font dialog was never opened, so the font that was passed in comes back
				// unchanged.
				Assert.Equal(font, c.captionFont);
				Assert.Equal(StringAlignment.Far, c.alignment);
			});
		}

		[Fact]
		public void productPageOpensInTheDefaultBrowser()
		{
			run(f =>
			{
				string browser = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/browser"));
				// This registers a quoted command, so getDefaultBrowser takes the path between the
				// first two quotes.
				RegistryKey command = Registry.ClassesRoot.CreateSubKey("http\\shell\\open\\command");
				command.SetValue("", "\"" + browser + "\" \"%1\"");
				command.Close();
				f.Menu.MenuItems[2].MenuItems[0].PerformClick();
				string log = Path.Combine(work, "browser.log");
				// The browser runs as its own process, so the log is polled up to 100 times, 100
				// ms apart, for ten seconds in all.
				for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(100);
				Assert.Equal("http://www.renvitra.example/products/pspphotoformatter.php\n", File.ReadAllText(log));
			});
		}

		[Fact]
		public void whyDonateSaysWhatRegisteringUnlocks()
		{
			run(f =>
			{
				string said = null;
				answer(open => { said = open.Controls["donateLabel"].Text; press(open, "OK"); });
				f.Menu.MenuItems[2].MenuItems[1].PerformClick();
				Assert.Contains("caption text, the colors and the caption format", said);
				Assert.Contains("Actions > Registration Key...", said);
			});
		}

		[Fact]
		public void aboutShowsVersionAndCopyright()
		{
			run(f =>
			{
				string said = null;
				answer(open => { said = message(open); open.Close(); });
				f.Menu.MenuItems[2].MenuItems[2].PerformClick();
				Assert.Equal("Photo Formatter: Version 1.0\nCopyright 2005, RenviTra.example", said);
			});
		}

		[Fact]
		public void exitClosesTheProgram()
		{
			run(f =>
			{
				f.Menu.MenuItems[0].MenuItems[3].PerformClick();
				// Exit disposes the main window itself, so run skips its own Dispose.
				Assert.True(f.IsDisposed);
			});
		}
	}
}
