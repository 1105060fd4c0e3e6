/*
 * Tests the drawing form and its shapes through the form's private handlers. Each tool is chosen
 * by pushing a toolbar button. Shapes are drawn by a click, a move and a second click, and both
 * the screen cursor and the mouse event carry each point. The drawn shapes are read back from the
 * form's Items list. Files go to a fresh temporary folder, and each dialog is handled by an Answer
 * armed before the menu handler opens it. ShapeRulesTest checks the factory, hit-testing, moving
 * and rotating directly on the shapes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Painter;
using Painter.Common;
using Xunit;

public class PainterTest : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own form, already shown in
	/// the constructor.
	/// </summary>
	readonly PaintForm form = new PaintForm();
	readonly PictureBox canvas;
	readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

	public PainterTest()
	{
		form.Show();
		canvas = Forms.Get<PictureBox>(form, "myPicture");
		Directory.CreateDirectory(folder);
	}

	public void Dispose()
	{
		form.Dispose();
		Directory.Delete(folder, true);
	}

	ArrayList Items
	{
		get { return Forms.Get<ArrayList>(form, "Items"); }
	}

	void Tool(string button)
	{
		ToolBarButton b = Forms.Get<ToolBarButton>(form, button);
		// The button is pushed first, since the handler is given only the clicked button.
		b.Pushed = true;
		Forms.Call(form, "MainToolBar_ButtonClick", null, new ToolBarButtonClickEventArgs(b));
	}

	void MoveTo(int x, int y)
	{
		Cursor.Position = canvas.PointToScreen(new Point(x, y));
		// The move handler gets the point in its event arguments, while the cursor is also placed
		// there on screen.
		Forms.Call(form, "myPicture_MouseMove", canvas, new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
	}

	void ClickAt(int x, int y)
	{
		MoveTo(x, y);
		Forms.Click(form, "myPicture_Click");
	}

	void Button(string handler, MouseButtons button)
	{
		// The event's coordinates are 0,0, so where the press acts comes from the last MoveTo.
		Forms.Call(form, handler, canvas, new MouseEventArgs(button, 1, 0, 0, 0));
	}

	/// <summary>Picks a file in the dialog that the menu item opens.</summary>
	void Choose(string handler, string dialog, string button, string file)
	{
		// The file dialog starts with this name, so pressing Save or Open accepts it.
		Forms.Get<FileDialog>(form, dialog).FileName = file;
		Forms.Answer(d => Forms.Press(d, button));
		Forms.Click(form, handler);
	}

	void Draw(string tool, int x1, int y1, int x2, int y2)
	{
		Tool(tool);
		ClickAt(x1, y1);
		// The move halfway lets the form draw the shape while it is being drawn before the second
		// click fixes it.
		MoveTo((x1 + x2) / 2, (y1 + y2) / 2);
		ClickAt(x2, y2);
	}

	[Fact]
	public void StartShowsTheCanvasAndTheCursorCoordinates()
	{
		Assert.Equal(new Size(800, 600), canvas.Size);
		Assert.Equal(Color.White, canvas.BackColor);
		Assert.True(Forms.Get<ToolBarButton>(form, "tbb_Cursor").Pushed);
		MoveTo(30, 40);
		Assert.Equal("(30,40)", Forms.Get<StatusBarPanel>(form, "sbp_Coord").Text);
	}

	[Fact]
	public void DrawsALineARectangleAndACircle()
	{
		Draw("tbb_Line", 10, 20, 110, 70);
		Draw("tbb_Rect", 200, 50, 300, 120);
		Draw("tbb_Circle", 400, 100, 460, 130);

		MyLine line = (MyLine)Items[0];
		Assert.Equal(new float[] { 10, 20, 110, 70 }, new float[] { line.X1, line.Y1, line.X2, line.Y2 });
		MyRectAngle rect = (MyRectAngle)Items[1];
		// Rectangle corners run clockwise from the first click: top-left, top-right, bottom-right,
		// bottom-left.
		Assert.Equal(new float[] { 200, 50, 300, 50, 300, 120, 200, 120 },
			new float[] { rect.X1, rect.Y1, rect.X2, rect.Y2, rect.X3, rect.Y3, rect.X4, rect.Y4 });
		MyCircle circle = (MyCircle)Items[2];
		// The circle's box is a square sized by the horizontal span: 460 − 400 = 60, so Y2 is 100
		// + 60 = 160, not 130.
		Assert.Equal(new float[] { 400, 100, 460, 160 }, new float[] { circle.X1, circle.Y1, circle.X2, circle.Y2 });
		Assert.Equal(Color.Black, line.BorderColor);

		using (Bitmap screen = new Bitmap(800, 600))
		{
			using (Graphics g = Graphics.FromImage(screen))
				Forms.Call(form, "myPicture_Paint", canvas, new PaintEventArgs(g, new Rectangle(0, 0, 800, 600)));
			// The point (250, 50) lies on the rectangle's top edge.
			Assert.Equal(Color.Black.ToArgb(), screen.GetPixel(250, 50).ToArgb());
		}
	}

	[Fact]
	public void PointerSelectsMovesAndRotates()
	{
		Draw("tbb_Line", 10, 20, 110, 20);
		Draw("tbb_Rect", 200, 50, 300, 120);
		MyLine line = (MyLine)Items[0];
		MyRectAngle rect = (MyRectAngle)Items[1];
		Tool("tbb_Cursor");

		// The click at (60, 21) is one pixel from the line y = 20, which is close enough to select
		// the line.
		ClickAt(60, 21);
		Assert.True(line.IsSelected);
		Assert.False(rect.IsSelected);

		// A right press drags the selection: moving from (60, 21) to (70, 31) shifts the line by
		// (10, 10) to (20, 30)–(120, 30) and leaves the unselected rectangle where it was.
		Button("myPicture_MouseDown", MouseButtons.Right);
		MoveTo(70, 31);
		Assert.Equal(new float[] { 20, 30, 120, 30 }, new float[] { line.X1, line.Y1, line.X2, line.Y2 });
		Assert.Equal(200, rect.X1);

		// With both buttons down the line turns about its first point (20, 30) toward (20, 130),
		// keeping its length of 100, so its end lands at (20, 130).
		Button("myPicture_MouseDown", MouseButtons.Left | MouseButtons.Right);
		MoveTo(20, 130);
		Assert.Equal(20, line.X1);
		Assert.Equal(20, line.X2, 3);
		Assert.Equal(130, line.Y2, 3);
		Button("myPicture_MouseUp", MouseButtons.Right);

		// A click on empty canvas clears the selection.
		ClickAt(600, 500);
		Assert.False(line.IsSelected);
	}

	[Fact]
	public void SavesOpensAndExportsDrawings()
	{
		Draw("tbb_Line", 10, 20, 110, 20);
		Draw("tbb_Circle", 400, 100, 460, 130);
		string pat = Path.Combine(folder, "a.pat"), bmp = Path.Combine(folder, "a.bmp");

		Choose("menu_FileSave_Click", "saveFileDialog1", "Save", pat);
		Draw("tbb_Rect", 200, 50, 300, 120);
		// After the first Save As, Save writes to the same .pat file without a dialog, so the
		// reopened file holds all three shapes.
		Forms.Click(form, "menu_FileSave_Click");
		Forms.Click(form, "menu_EditClear_Click");
		Assert.Empty(Items);
		Choose("menu_FileOpen_Click", "openFileDialog1", "Open", pat);
		Assert.Equal(3, Items.Count);
		Assert.Equal(110, ((MyLine)Items[0]).X2);
		Assert.Equal(160, ((MyCircle)Items[1]).Y2);

		Choose("menu_FileSaveAs_Click", "saveFileDialog1", "Save", bmp);
		using (Bitmap image = new Bitmap(bmp))
		{
			Assert.Equal(new Size(800, 600), image.Size);
			// The exported bitmap keeps the canvas size. (60, 20) lies on the line, (60, 40) is
			// background, and (430, 100) is the top of the circle, whose centre x is 430.
			Assert.Equal(Color.Black.ToArgb(), image.GetPixel(60, 20).ToArgb());
			Assert.Equal(Color.White.ToArgb(), image.GetPixel(60, 40).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), image.GetPixel(430, 100).ToArgb());
		}

		Choose("menu_FileOpen_Click", "openFileDialog1", "Open", bmp);
		// Opening a bitmap records its path as the picture file name.
		Assert.Equal(bmp, Forms.Get<string>(form, "ImgFileName"));

		// a picture keeps its size; after it is opened 保存 asks where, and an export holds the picture
		string picture = Path.Combine(folder, "picture.bmp"), copy = Path.Combine(folder, "copy.BMP");
		using (Bitmap blue = new Bitmap(200, 150))
		{
			using (Graphics g = Graphics.FromImage(blue))
				g.Clear(Color.Blue);
			blue.Save(picture, System.Drawing.Imaging.ImageFormat.Bmp);
		}
		Choose("menu_FileOpen_Click", "openFileDialog1", "Open", picture);
		Forms.Click(form, "menu_EditClear_Click");
		Draw("tbb_Line", 10, 20, 110, 20);
		bool asked = false;
		// After a picture has been opened, Save opens a dialog instead of writing; closing the
		// dialog only records that it was asked.
		Forms.Answer(d => { asked = true; d.Close(); });
		Forms.Click(form, "menu_FileSave_Click");
		Assert.True(asked);
		// The upper-case .BMP name still exports a bitmap that has the picture's size and blue
		// background, with the new line drawn on it.
		Choose("menu_FileSaveAs_Click", "saveFileDialog1", "Save", copy);
		using (Bitmap image = new Bitmap(copy))
		{
			Assert.Equal(new Size(200, 150), image.Size);
			Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(60, 40).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), image.GetPixel(60, 20).ToArgb());
		}

		Forms.Answer(d =>
		{
			Forms.Get<NumericUpDown>(d, "nu_Width").Value = 300;
			Forms.Get<NumericUpDown>(d, "nu_Height").Value = 200;
			Forms.Press(d, "确定");
		});
		// The new-canvas dialog sets the size to 300 × 200 and removes the shapes, and the blue
		// picture is no longer painted.
		Forms.Click(form, "menu_FileNew_Click");
		Assert.Empty(Items);
		Assert.Equal(new Size(300, 200), canvas.Size);
		using (Bitmap screen = new Bitmap(300, 200))
		{
			using (Graphics g = Graphics.FromImage(screen))
			{
				g.Clear(Color.White);
				Forms.Call(form, "myPicture_Paint", canvas, new PaintEventArgs(g, new Rectangle(0, 0, 300, 200)));
			}
			Assert.Equal(Color.White.ToArgb(), screen.GetPixel(60, 40).ToArgb());
		}
	}

	[Fact]
	public void EditsThePenTheCanvasAndTheSelection()
	{
		// Width 5 and style index 1, which is Dot, apply to the lines drawn afterwards.
		Forms.Answer(d => { Forms.Get<ComboBox>(d, "comboWidth").SelectedItem = "5"; Forms.Press(d, "确定"); });
		Forms.Click(form, "menu_PenWidth_Click");
		Forms.Answer(d => { Forms.Get<ComboBox>(d, "comboStyle").SelectedIndex = 1; Forms.Press(d, "确定"); });
		Forms.Click(form, "menu_PenStyle_Click");
		Draw("tbb_Line", 10, 20, 110, 20);
		Draw("tbb_Line", 10, 80, 110, 80);
		Assert.Equal(5f, ((MyItem)Items[0]).BorderWidth);
		Assert.Equal(DashStyle.Dot, ((MyItem)Items[0]).BorderStyle);

		Forms.Click(form, "menu_EditSelAll_Click");
		Assert.True(((MyItem)Items[0]).IsSelected && ((MyItem)Items[1]).IsSelected);
		((MyItem)Items[1]).IsSelected = false;
		// Only the selected first line is deleted, so the line at y = 80 remains.
		Forms.Click(form, "menu_EditDelItem_Click");
		Assert.Equal(80, ((MyLine)Assert.Single(Items)).Y1);
		Forms.Click(form, "menu_EditClear_Click");
		Assert.Empty(Items);

		Forms.Answer(d =>
		{
			// The size dialog starts at the current width. Changing only the width keeps the
			// height at 600.
			Assert.Equal(800, Forms.Get<NumericUpDown>(d, "nu_Width").Value);
			Forms.Get<NumericUpDown>(d, "nu_Width").Value = 1000;
			Forms.Press(d, "确定");
		});
		Forms.Click(form, "menu_EditSize_Click");
		Assert.Equal(new Size(1000, 600), canvas.Size);

		string about = null;
		Forms.Answer(d => { about = d.Text; Forms.Press(d, "OK"); });
		Forms.Click(form, "menu_HelpAbout_Click");
		Assert.Equal("绘图板", about);
		Forms.Click(form, "menu_FileExit_Click");
		Assert.False(form.Visible);
	}
}

public class ShapeRulesTest
{
	static MyItem Create(ItemType type, int x1, int y1, int x2, int y2)
	{
		// The factory takes x1, y1, x2, y2, color, width and dash style as one object array, in
		// that order.
		return ItemFactory.CreateItem(type, new object[] { x1, y1, x2, y2, Color.Black, 1f, DashStyle.Solid });
	}

	[Fact]
	public void FactoryRefusesABadArgumentList()
	{
		// A wrong number of arguments raises a plain Exception with this message.
		Exception e = Assert.Throws<Exception>(() => ItemFactory.CreateItem(ItemType.Line, 1, 2, 3));
		Assert.Equal("创建图像元素实例失败！", e.Message);
		// A float where an int is expected is refused as well, so argument types must match too.
		Assert.Throws<Exception>(() => ItemFactory.CreateItem(ItemType.Circle, 1f, 2, 3, 4, Color.Black, 1f, DashStyle.Solid));
	}

	[Fact]
	public void ShapesAreHitOnTheirOutlineOnly()
	{
		MyItem line = Create(ItemType.Line, 0, 0, 100, 100);
		// (50, 51) is one pixel off the diagonal and hits, while (50, 70) is off the line and
		// (150, 150) is past its end.
		Assert.True(line.Contains(50, 51));
		Assert.False(line.Contains(50, 70));
		Assert.False(line.Contains(150, 150));
		Assert.True(Create(ItemType.Line, 10, 0, 10, 100).Contains(11, 50));
		Assert.True(Create(ItemType.Line, 0, 10, 100, 10).Contains(50, 9));

		MyItem rect = Create(ItemType.RectAngle, 0, 0, 100, 50);
		// A point one pixel inside each of the four edges hits, while the centre and a point
		// outside do not.
		Assert.True(rect.Contains(50, 1));
		Assert.True(rect.Contains(99, 25));
		Assert.True(rect.Contains(50, 49));
		Assert.True(rect.Contains(1, 25));
		Assert.False(rect.Contains(50, 25));
		Assert.False(rect.Contains(150, 25));

		MyItem circle = Create(ItemType.Circle, 0, 0, 100, 100);
		// Points near the circle's top and right hit, while the centre and (110, 110) outside it
		// do not.
		Assert.True(circle.Contains(50, 1));
		Assert.True(circle.Contains(100, 50));
		Assert.False(circle.Contains(50, 50));
		Assert.False(circle.Contains(110, 110));
	}

	[Fact]
	public void MovingShiftsEveryCornerAndRotatingKeepsTheSides()
	{
		using (Bitmap b = new Bitmap(10, 10))
		using (Graphics g = Graphics.FromImage(b))
		{
			MyRectAngle rect = (MyRectAngle)Create(ItemType.RectAngle, 0, 0, 40, 30);
			// Moving by (5, −2) shifts all four corners by the same amount.
			rect.Move(g, 5, -2, Color.White);
			Assert.Equal(new float[] { 5, -2, 45, -2, 45, 28, 5, 28 },
				new float[] { rect.X1, rect.Y1, rect.X2, rect.Y2, rect.X3, rect.Y3, rect.X4, rect.Y4 });

			// After turning toward (35, 45) the sides stay 40 and 30 and the diagonal stays 50.
			// The diagonal from corner 1 at (5, −2) points at (35, 45), giving a slope of 47 / 30.
			rect.Rotate(g, 35, 45, Color.White);
			Assert.Equal(40, Distance(rect.X1, rect.Y1, rect.X2, rect.Y2), 3);
			Assert.Equal(30, Distance(rect.X2, rect.Y2, rect.X3, rect.Y3), 3);
			Assert.Equal(40, Distance(rect.X3, rect.Y3, rect.X4, rect.Y4), 3);
			Assert.Equal(30, Distance(rect.X4, rect.Y4, rect.X1, rect.Y1), 3);
			Assert.Equal(50, Distance(rect.X1, rect.Y1, rect.X3, rect.Y3), 3);
			Assert.Equal(47f / 30, (rect.Y3 - rect.Y1) / (rect.X3 - rect.X1), 3);

			MyLine line = (MyLine)Create(ItemType.Line, 0, 0, 30, 40);
			// A line of length 50 from (0, 0) turned toward (−10, 0) ends at (−50, 0). Y2 is
			// rounded because the rotation leaves a tiny float error.
			line.Rotate(g, -10, 0, Color.White);
			Assert.Equal(new float[] { 0, 0, -50, 0 }, new float[] { line.X1, line.Y1, line.X2, (float)Math.Round(line.Y2, 3) });
		}

		// a selected line that moves leaves nothing at its old place
		using (Bitmap screen = new Bitmap(50, 50))
		using (Graphics g = Graphics.FromImage(screen))
		{
			g.Clear(Color.White);
			MyItem line = Create(ItemType.Line, 5, 10, 45, 10);
			// The line is selected before it moves, and white is passed as the background used at
			// its old place.
			line.Select(g, Color.White);
			line.Move(g, 0, 20, Color.White);
			for (int x = 0; x < 50; x++)
				Assert.Equal(Color.White.ToArgb(), screen.GetPixel(x, 10).ToArgb());
		}
	}

	static double Distance(float x1, float y1, float x2, float y2)
	{
		return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
	}

	[Fact]
	public void StyleDialogHandsBackTheChosenDashStyle()
	{
		// The order here follows the indices of the style combo box.
		DashStyle[] styles = { DashStyle.Solid, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot, DashStyle.Dash };
		for (int i = 0; i < styles.Length; i++)
			using (ChooseStyle dialog = new ChooseStyle())
			{
				dialog.Show();
				Forms.Get<ComboBox>(dialog, "comboStyle").SelectedIndex = i;
				Forms.Press(dialog, "确定");
				Assert.Equal(styles[i], dialog.PenStyle);
			}
	}
}
