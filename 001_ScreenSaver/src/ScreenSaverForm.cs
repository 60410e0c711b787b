using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenSaver
{
    /// <summary>
    /// Borderless black window over the primary screen. It shows a random question of the pool
    /// with its answer under it, a new pair every 10 seconds, until a key, a mouse click or a move
    /// of the mouse closes it.
    /// </summary>
    class ScreenSaverForm : Form
    {
        const int MouseSlack = 10;

        readonly Random random = new Random();
        readonly Timer timer = new Timer { Interval = 10000 };
        internal readonly Label questionLabel = new Label();
        internal readonly Label answerLabel = new Label();
        Point? mouseStart;

        public ScreenSaverForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.Black;
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.PrimaryScreen.Bounds;

            float fontSize = Bounds.Height / 30f;
            questionLabel.Dock = DockStyle.Fill;
            questionLabel.ForeColor = Color.White;
            questionLabel.TextAlign = ContentAlignment.BottomCenter;
            answerLabel.Dock = DockStyle.Bottom;
            answerLabel.Height = Bounds.Height / 2;
            answerLabel.ForeColor = Color.LightGreen;
            answerLabel.TextAlign = ContentAlignment.TopCenter;
            foreach (Label label in new[] { questionLabel, answerLabel })
            {
                label.Font = new Font(FontFamily.GenericSansSerif, fontSize, GraphicsUnit.Pixel);
                label.Padding = new Padding(Bounds.Width / 20);
                label.MouseMove += OnMouseMoved;
                label.MouseDown += (sender, e) => Close();
            }
            Controls.Add(questionLabel);
            Controls.Add(answerLabel);

            Load += (sender, e) =>
            {
                Cursor.Hide();
                ShowPair();
                timer.Start();
            };
            timer.Tick += (sender, e) => ShowPair();
            KeyDown += (sender, e) => Close();
            MouseDown += (sender, e) => Close();
            MouseMove += OnMouseMoved;
        }

        /// <summary>
        /// Shows the question at a random index with the answer at the same index.
        /// </summary>
        void ShowPair()
        {
            int i = random.Next(Questionpool.QuestionCount);
            questionLabel.Text = Questionpool.Questions[i];
            answerLabel.Text = Questionpool.Answers[i];
        }

        /// <summary>
        /// The first move only marks where the mouse is; a later one more than a few pixels away
        /// from there closes the form.
        /// </summary>
        void OnMouseMoved(object sender, MouseEventArgs e)
        {
            Point at = ((Control)sender).PointToScreen(e.Location);
            if (mouseStart == null)
                mouseStart = at;
            else if (Math.Abs(at.X - mouseStart.Value.X) > MouseSlack || Math.Abs(at.Y - mouseStart.Value.Y) > MouseSlack)
                Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
