/*
 * A window that shows model-creation progress with a status line, a total bar, a current-stage bar
 * and a log. The constructor creates a progress provider and registers a ProgressObserver on it.
 * Each notification from the provider is sent through the observer to UpdateProgress on the UI
 * thread, which copies stage and total figures and drains queued messages into the log. The Abort
 * button only sets Aborted and closes the window; the flag is what outside code can read to learn
 * that the user stopped.
 */
using Alviria.Revit.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Alviria.Revit.Dialogs
{
    /// <summary>
    /// Представляет прогресс- бар для  создания модели
    /// </summary>
    public class ModelCreationProgressDialog : Form
    {
        /// <summary>
        /// минимальное значение ProgressBar-а
        /// </summary>
        protected int _min;

        /// <summary>
        /// максимальное значение ProgressBar-а
        /// </summary>
        protected int _max;

        
        /// <summary>
        /// This flag is set only by the Abort button and never cleared, so once it is true it stays
        /// true for the life of the form.
        /// </summary>
        protected bool _aborted = false;

        public bool Aborted { get { return _aborted; } }

        /// <summary>
        /// Объект, задачи которого предоставлять наблюдателю инфо для Progress- бара
        /// </summary>
        protected IProgressProvider _progressProvider;

        /// <summary>
        /// собственно наблюдатель
        /// </summary>
        protected ProgressObserver _progressObserver;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ProgressBar totalProgressBar;
        private System.Windows.Forms.ProgressBar stageProgressBar;
        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonAbort;
        private System.Windows.Forms.Label labelStatus;
        private System.ComponentModel.Container components;

        public ModelCreationProgressDialog(int max)
        {
            _min = 0;
            _max = max;

            _aborted = false;
            
            _progressProvider = null;
            _progressObserver = null;

            // The flag stays false if any step in the try block throws. The finally block then
            // disposes the half-built form before the exception propagates, and skips disposal
            // once construction has succeeded.
            bool constructed = false;

            try
            {
                //окошко создания Revit- модели
                InitializeComponent();
                this.Localization();
                //поставщик данных для progressBar-а
                _progressProvider = new IProgressProvider();
                _progressObserver = new ProgressObserver(this);
                //добавляем наблюдателя
                _progressProvider.AddObserver(_progressObserver);

                //настройка progressBar-а
                totalProgressBar.Minimum = 0;
                // The total bar starts out with the maximum passed to the constructor.
                // UpdateProgress later replaces it with the provider's Total.
                totalProgressBar.Maximum = _max;
                totalProgressBar.Value = 0;
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }

        }

        /// <summary>
        /// Локализаиця окошка 
        /// </summary>
        public void Localization()
        {
            this.Text = string.Format("{0} - {1}",
                StringConstants.APPLICATION_NAME, 
                StringConstants.DIALOGS_MODEL_CREATION_PROGRESS_TITLE);

            buttonAbort.Text = StringConstants.DIALOGS_MODEL_CREATION_PROGRESS_BUTTON_ABORT_TEXT1;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// модальное окошко
        /// </summary>
        public void ShowModal()
        {
            this.ShowDialog();
        }

        /// <summary>
        /// печать сообщения в окошко
        /// </summary>
        /// <param name="message"></param>
        public void Print(string message)
        {
            // Each message gets a CRLF, which a multiline Windows TextBox needs in order to start
            // a new line.
            textBoxLog.AppendText(string.Format("{0}\r\n", message));

            GC.KeepAlive(this);
        }

        /// <summary>
        /// обновл.ProgressBar по отпралеию события , вызывается Observer- м
        /// </summary>
        public void UpdateProgress()
        {
            // Maximum is set before Value because ProgressBar throws ArgumentOutOfRangeException
            // when Value falls outside Minimum..Maximum. Setting the new maximum first keeps a
            // growing total from throwing.
            stageProgressBar.Maximum = _progressProvider.CurrentStage().Total;
            stageProgressBar.Value = _progressProvider.CurrentStage().Current;

            totalProgressBar.Maximum = _progressProvider.Total;
            totalProgressBar.Value = _progressProvider.Current;

            // The stage Id is zero-based, hence the +1. For example, Id 0 of 3 stages named
            // "Walls" produces "<stage word> 1 <of word> 3 Walls".
            labelStatus.Text = string.Format("{4} {0} {3} {1} {2}",
                _progressProvider.CurrentStage().Id + 1,
                _progressProvider.GetStages().Count,
                _progressProvider.CurrentStage().Name,
                StringConstants.DIALOGS_MODEL_CREATION_PROGRESS_LABEL_OF_WORD,
                StringConstants.DIALOGS_MODEL_CREATION_PROGRESS_LABEL_STAGE_WORD
            );

            //печать сообщений
            Queue<string> queue = _progressProvider.GetMessages();
            // Queued messages are appended exactly as queued, without the CRLF that Print adds,
            // and the queue is emptied completely.
            if (queue.Count > 0)
            {
                do
                {
                    textBoxLog.AppendText(queue.Dequeue());
                }
                while (queue.Count > 0);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// увеличиваем totalProgressBar на 1
        /// </summary>
        public void Increment()
        {
            // This steps the bar by one and shows "value of _max" using the constructor maximum,
            // not the provider's Total. Stepping beyond Maximum throws
            // ArgumentOutOfRangeException.
            totalProgressBar.Value = totalProgressBar.Value + 1;
            labelStatus.Text = string.Format("{0} {2} {1}", 
                totalProgressBar.Value, 
                _max,
                StringConstants.DIALOGS_MODEL_CREATION_PROGRESS_LABEL_OF_WORD);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// выдают IProvider
        /// </summary>
        /// <returns></returns>
        public IProgressProvider GetProgressProvider()
        {
            return _progressProvider;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Components are disposed inside try so that base.Dispose still runs from finally
                // even if component disposal throws.
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        private void DisposeComponents()
        {
            IContainer components = this.components;
            if (components != null)
            {
                components.Dispose();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Отображает интерфейс диалогового окна.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.totalProgressBar = new System.Windows.Forms.ProgressBar();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.stageProgressBar = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonAbort = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.totalProgressBar, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxLog, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelStatus, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.stageProgressBar, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(790, 442);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // totalProgressBar
            // 
            this.totalProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.totalProgressBar.Location = new System.Drawing.Point(3, 47);
            this.totalProgressBar.Name = "totalProgressBar";
            this.totalProgressBar.Size = new System.Drawing.Size(784, 38);
            this.totalProgressBar.TabIndex = 0;
            // 
            // textBoxLog
            // 
            this.textBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxLog.Location = new System.Drawing.Point(3, 135);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ReadOnly = true;
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxLog.Size = new System.Drawing.Size(784, 304);
            this.textBoxLog.TabIndex = 1;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelStatus.Location = new System.Drawing.Point(3, 0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(784, 44);
            this.labelStatus.TabIndex = 2;
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // stageProgressBar
            // 
            this.stageProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.stageProgressBar.Location = new System.Drawing.Point(3, 91);
            this.stageProgressBar.Name = "stageProgressBar";
            this.stageProgressBar.Size = new System.Drawing.Size(784, 38);
            this.stageProgressBar.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.buttonAbort);
            this.panel1.Location = new System.Drawing.Point(12, 460);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(790, 30);
            this.panel1.TabIndex = 1;
            // 
            // buttonAbort
            // 
            this.buttonAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAbort.Location = new System.Drawing.Point(632, 3);
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.Size = new System.Drawing.Size(155, 23);
            this.buttonAbort.TabIndex = 0;
            this.buttonAbort.Text = "Прервать";
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // ModelCreationProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(814, 502);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ModelCreationProgressDialog";
            this.Text = "BRIRATIA:Пиротек - Создание модели";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Локализирует надпись на кнопке 
        /// </summary>
        public void buttonAbort_TextChange()
        {
            // This switches the Abort button to its second caption.
            buttonAbort.Text = StringConstants.DIALOGS_MODEL_CREATION_PROGRESS_BUTTON_ABORT_TEXT2;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// событию нажатия на кнопку
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAbort_Click(object sender, EventArgs e)
        {
            // The flag is set before closing, so it already reads true when the modal ShowDialog
            // call returns.
            this._aborted = true;

            this.DialogResult = DialogResult.Abort;

            this.Close();
        }
    }
}
