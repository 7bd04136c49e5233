/*
 * Shows task progress on the console: after Start, a 250 ms timer steps a spinner and redraws,
 * while Advance redraws only when the whole-number percentage rises and setting CurrentItemText
 * redraws at once. Each redraw clears the console and writes three lines: the task name with the
 * spinner glyph, the percentage, and the current item text. The timer raises Elapsed on a
 * thread-pool thread, so redraws from it and from the caller can overlap, which the lock in Render
 * serializes.
 */
using System;
using System.Timers;

using JetBrains.MelbeTra.Util.Console;

namespace JetBrains.MelbeTra.Shell.Progress
{
	public class CommandLineProgressIndicator : ProgressIndicatorBase
    {
        public CommandLineProgressIndicator(string taskName)
        {
            myTaskName = taskName;
            // The timer is created disabled, so no spinner redraws happen until Start or
            // Start(int) enables it.
            myWindTimer = new Timer(250);
            myWindTimer.Elapsed += new ElapsedEventHandler(myWindTimer_Elapsed);

            MyConsole.Initialize();
        }

        public override void Start(int totalWorkUnits)
        {
            base.Start (totalWorkUnits);
            myWindTimer.Start();            
        }

        public override void Start()
        {
            base.Start();
            myWindTimer.Start();
        }

        public override void Advance(double units)
        {
            base.Advance(units);

            // The fraction is floored, so with 200 total units and 3 done the fraction is 0.015
            // and the shown value is 1%.
            int percentage = (int) Math.Floor(Fraction * 100);
            if (percentage > myCurrentPercentage)
            {
                myCurrentPercentage = percentage;

                Render();
            }
        }

        public override void Stop()
        {
            base.Stop();
            
            myWindTimer.Stop();
        }

        public override string CurrentItemText
        {
            get
            {
                return base.CurrentItemText;
            }
            set
            {
                base.CurrentItemText = value;

                Render();
            }
        }

        private void Render()
        {
            // Serializes redraws from the timer thread and the calling thread so their three-line
            // blocks do not interleave.
            lock(obj)
            {
                MyConsole.Clear();

                string stepString = "";
                switch(myCurrentStep)
                {
                    case 0: stepString = "|"; break;
                    case 1: stepString = "/"; break;
                    case 2: stepString = "-"; break;
                    case 3: stepString = @"\"; break;
                }

                Console.WriteLine( myTaskName + " " + stepString );
                Console.WriteLine( myCurrentPercentage.ToString() + "%" );
                Console.WriteLine( "Current item: " + CurrentItemText );
            }
        }

        private void myWindTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Cycles through 0 to 3, which Render maps to the next spinner glyph.
            myCurrentStep++;
            if (myCurrentStep == 4)
            {
                myCurrentStep = 0;
            }
            Render();
        }

        private readonly object obj = new object();
        private string myTaskName;
        private Timer myWindTimer;
        private int myCurrentStep;
        private int myCurrentPercentage;
    }
}
