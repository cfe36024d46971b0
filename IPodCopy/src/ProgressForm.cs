/*
 * Modal progress dialog fed from a worker thread. The setters and closeForm marshal onto the UI
 * thread with Invoke when called from another thread. Cancel only sets manualCancel for the owner
 * to poll.
 */
using System;
using System.Windows.Forms;

namespace IPodCopy
{
    public partial class ProgressForm : Form
    {

        /// <summary>
        /// Set on the UI thread by the Cancel button and read by ExportTracks' progress handler;
        /// nothing in this class stops the work.
        /// </summary>
        public bool manualCancel;

        public ProgressForm(int minValue, int maxValue)
        {
            InitializeComponent();
            this.progressBar1.Minimum = minValue;
            this.progressBar1.Maximum = maxValue;
            this.manualCancel = false;
            // With a maximum above 1 the bar starts at 1 rather than empty, so a range of 0 to 10
            // shows one tenth.
            if (this.progressBar1.Maximum > 1)
            {
                this.progressBar1.Value = 1;
            }
        }

        public void setLableText(string text)
        {
            if (this.label1.InvokeRequired)
            {
                SetLableTextCallback d = new SetLableTextCallback(setLableText);
                Object[] args = { text };
                // Invoke is synchronous, so the calling thread waits until the UI thread has
                // applied the text.
                this.Invoke(d, args);
            }
            else
            {
                this.label1.Text = text;
            }
        }

        public void setProgressValues(int value)
        {
            if (this.progressBar1.InvokeRequired)
            {
                SetProgressValueCallback d = new SetProgressValueCallback(setProgressValues);
                Object[] args = { value };
                this.Invoke(d, args);
            }
            else
            {
                this.progressBar1.Value = value;
            }
        }

        public void setButtonText(string text)
        {
            if (this.btnCancel.InvokeRequired)
            {
                SetButtonTextCallback d = new SetButtonTextCallback(setButtonText);
                Object[] args = { text };
                this.Invoke(d, args);
            }
            else
            {
                this.btnCancel.Text = text;
            }
        }

        #region Callback

        /// <summary>
        /// These delegates match the setters' signatures, so each method can call itself again
        /// through Invoke.
        /// </summary>
        delegate void SetLableTextCallback(string value);

        delegate void SetProgressValueCallback(int value);

        delegate void SetButtonTextCallback(string value);

        private delegate void CloseFormCallback();

        #endregion

        private void ProgressForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
        }

        public void closeForm()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new CloseFormCallback(closeForm));
            }
            else
            {
                Close();
            }
        }

        private void btnCancel_Click(Object sender, EventArgs e)
        {
            // Disabling the button blocks further clicks, so the flag is set only once.
            this.btnCancel.Text = "Cancelling...";
            this.btnCancel.Enabled = false;
            manualCancel = true;
        }

      
    }
}
