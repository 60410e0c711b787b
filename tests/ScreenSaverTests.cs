/*
 * Tests two builds of the screensaver side by side, reached through the extern aliases Extra and
 * Technician, each with its own Questionpool. The tests show forms, fire their protected event
 * handlers through reflection, and run Main on separate threads. Parallel runs are turned off, so
 * no other test's form is open while Application.OpenForms is checked.
 */
extern alias Extra;
extern alias Technician;

using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScreenSaver.Tests
{
    public class ScreenSaverTests
    {
        /// <summary>
        /// Invokes a protected On... method of Control by name, for example OnKeyDown with a
        /// KeyEventArgs. That raises the event as if Windows had delivered it, so the form's
        /// handlers run without real input.
        /// </summary>
        static void Raise(Control control, string handler, EventArgs e)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        static void AssertPairOfPool(string question, string answer, string[] questions, string[] answers)
        {
            // Passes only if a single index holds both texts, so a question shown with another
            // index's answer fails.
            Assert.Contains(Enumerable.Range(0, questions.Length), i => questions[i] == question && answers[i] == answer);
        }

        [Fact]
        public void ExtraFormShowsAQuestionOfItsPoolWithItsAnswer()
        {
            using (var form = new Extra::ScreenSaver.ScreenSaverForm())
            {
                // Show raises Load, which calls ShowPair, so the labels hold text without waiting
                // for the 10-second timer.
                form.Show();
                AssertPairOfPool(form.questionLabel.Text, form.answerLabel.Text,
                    Extra::ScreenSaver.Questionpool.Questions, Extra::ScreenSaver.Questionpool.Answers);
            }
        }

        [Fact]
        public void TechnicianFormShowsAQuestionOfItsPoolWithItsAnswer()
        {
            using (var form = new Technician::ScreenSaver.ScreenSaverForm())
            {
                form.Show();
                AssertPairOfPool(form.questionLabel.Text, form.answerLabel.Text,
                    Technician::ScreenSaver.Questionpool.Questions, Technician::ScreenSaver.Questionpool.Answers);
            }
        }

        [Fact]
        public void EachPoolCountsAllItsPairs()
        {
            // ShowPair draws an index below QuestionCount and reads both arrays with it. Equal
            // lengths keep every index in range and every pair reachable.
            Assert.Equal(Extra::ScreenSaver.Questionpool.Questions.Length, Extra::ScreenSaver.Questionpool.QuestionCount);
            Assert.Equal(Extra::ScreenSaver.Questionpool.Answers.Length, Extra::ScreenSaver.Questionpool.QuestionCount);
            Assert.Equal(Technician::ScreenSaver.Questionpool.Questions.Length, Technician::ScreenSaver.Questionpool.QuestionCount);
            Assert.Equal(Technician::ScreenSaver.Questionpool.Answers.Length, Technician::ScreenSaver.Questionpool.QuestionCount);
        }

        [Fact]
        public void NoPoolTextHoldsAReplacementCharacter()
        {
            var texts = Extra::ScreenSaver.Questionpool.Questions.Concat(Extra::ScreenSaver.Questionpool.Answers)
                .Concat(Technician::ScreenSaver.Questionpool.Questions).Concat(Technician::ScreenSaver.Questionpool.Answers);
            Assert.DoesNotContain(texts, text => text.Contains('\uFFFD'));
        }

        [Fact]
        public void KeyPressOrClickClosesIt()
        {
            // There is no using here: Close on a shown form disposes it, and IsDisposed checks
            // that.
            var form = new Extra::ScreenSaver.ScreenSaverForm();
            form.Show();
            Raise(form, "OnKeyDown", new KeyEventArgs(Keys.Space));
            Assert.True(form.IsDisposed);

            form = new Extra::ScreenSaver.ScreenSaverForm();
            form.Show();
            // The click goes to the answer label, because the labels cover the window and take the
            // clicks.
            Raise(form.answerLabel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void OnlyAMouseMoveAwayFromWhereItWasFirstSeenClosesIt()
        {
            using (var form = new Extra::ScreenSaver.ScreenSaverForm())
            {
                form.Show();
                // The first move at (400,300) only sets the start. (403,297) is 3 pixels off on
                // each axis, within MouseSlack of 10. (500,300) is 100 off in X and closes the
                // form.
                Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 400, 300, 0));
                Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 403, 297, 0));
                Assert.False(form.IsDisposed);
                Raise(form, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 500, 300, 0));
                Assert.True(form.IsDisposed);
            }
        }

        static Thread StartMain(string argument)
        {
            var thread = new Thread(() => Extra::ScreenSaver.Program.Main(new[] { argument }));
            thread.Start();
            return thread;
        }

        [Fact]
        public void MainRunsTheFormOnlyToShowIt()
        {
            Assert.True(StartMain("/c").Join(5000));
            Assert.Empty(Application.OpenForms);

            // The upper-case "/S" checks that the comparison ignores case.
            Thread thread = StartMain("/S");
            Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.Count == 1, 10000));
            Form form = Application.OpenForms[0];
            // The form belongs to the Main thread, so it is closed through Invoke. Closing it ends
            // Application.Run, Main returns, and Join succeeds.
            form.Invoke((Action)form.Close);
            Assert.True(thread.Join(5000));
        }
    }
}
