/*
 * Offers a "surround with" popup for the editor: Execute selects the caret line when nothing is
 * selected, shows a shared list form of the enabled surrounds and records where the caret was.
 * Picking an item or typing its shortcut runs that surround on the editor and hides the form. If
 * the form is hidden any other way, the caret goes back to the recorded offset. That offset must
 * be recorded after Show, because Show resets it to -1, which means "do not restore".
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services;
using JetBrains.MelbeTra.UI;
using MelbeTra.ShortcutLists;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Surround;

namespace MelbeTra.Surround
{

	public class SurroundController
	{
		/// <summary>
		/// Created on first access to Instance and kept for the rest of the process.
		/// </summary>
		private static SurroundController ourInstance;

		public static SurroundController Instance
		{
			get
			{
				if ( ourInstance == null )
				{
					ourInstance = new SurroundController();
				}
				return ourInstance;
			}
		}

		SurroundController()
		{
		}

		public void Execute( IEditor editor )
		{
		    // Taken before the line selection below moves the caret, so that cancelling can put
		    // the caret back here.
		    int origOffset = editor.CaretModel.GetOffset();
			
			if ( editor.SelectionModel.GetSelection().Length == 0 )
			{
				editor.SelectionModel.SelectLineAtCaret();
			}

			SurroundForm.Instance.Show( editor );
            // Must follow Show, which clears the offset to -1; set earlier, it would be lost and
            // cancelling would leave the caret where the line selection put it.
            SurroundForm.Instance.OriginalOffset = origOffset;
		}

	    private class SurroundForm : ListForm
		{
			private IEditor              myEditor       = null; 
			private ISurround[]              mySurrounds    = null;
	        /// <summary>
	        /// Caret offset to restore when the form hides; -1 means leave the caret alone.
	        /// </summary>
	        private int myOriginalOffset;

	        public int OriginalOffset 
	        {
	            get 
	            {
	                return myOriginalOffset; 
	            }

                set
	            {
	                myOriginalOffset = value;
	            }
	        }

			public static SurroundForm Instance
			{
				get
				{
					// The form object is fetched from UIManager by its type rather than built
					// here.
					return ( SurroundForm ) UIManager.Instance.GetForm( typeof( SurroundForm ) );
				}
			}

			public SurroundForm():
				base( true, new ShortcutListItemPainter(), true )
			{
				this.ActivateListOnShow();
				this.Caption = JetBrains.MelbeTra.Resources.ResourcesMessages.GetActionSurroundWithCaption();
			}

			public override bool PerformActionOnSelectedItem()
			{
				try 
				{
					if ( this.SelectedItem != null )
					{
						SurroundListItemDescriptor lid = this.SelectedItem as SurroundListItemDescriptor;

						if ( lid != null )
						{
						    // Cleared before running the surround so that Hide does not trigger
						    // OnVisibleChanged to move the caret back over the edit.
						    myOriginalOffset = -1;
							lid.Surround.Execute( myEditor );

							this.Hide();

							return true;
						}
					}
				}
				catch( Exception ex )
				{
					Logger.LogException( ex );
				}
				
				// Reached with no selection, a selection that is not a surround item, or a
				// surround that threw (the exception is logged, not rethrown); the form stays open
				// in these cases.
				return false;
			}	

			public void Show( IEditor editor )
			{
				myEditor = editor;

				TextRange selection = editor.SelectionModel.GetSelection();
				int selStart = ( selection != TextRange.InvalidRange ) ? selection.StartOffset : editor.CaretModel.GetOffset();
				int selEnd = ( selection != TextRange.InvalidRange ) ? selection.EndOffset : editor.CaretModel.GetOffset();

				ArrayList surrounds = new ArrayList();

				foreach( ISurround surround in SurroundManager .Instance .Surrounds )
				{
					if ( surround.Enabled )
					{
						surrounds.Add( surround );
					}
				}

				// Only surrounds enabled at this moment are listed, and HandleKeyPress matches
				// shortcuts against this same array.
				mySurrounds = ( ISurround[] )surrounds.ToArray( typeof( ISurround ) );

				if ( mySurrounds.Length == 0 )
				{
					// With no enabled surrounds the list is never shown.
					return;
				}

				IListItemDescriptor[] itemDescriptors = new IListItemDescriptor[ mySurrounds.Length ];

				for( int i = 0; i < mySurrounds.Length; ++i )
				{
					ISurround surround = mySurrounds[ i ];
				    itemDescriptors[i] = new SurroundListItemDescriptor(surround);
				}

				Point pos = editor.GetScreenPositionFromOffset(editor.CaretModel.GetOffset());

				// Places the list one line below the caret, shifted left by the item image width
				// so that item text lines up with the caret column.
				Point menuPosition = new Point( pos.X - this.GetImageWidth(), pos.Y + editor.GetLineHeight());
				MultipleUIContext context = new MultipleUIContext();
				context.Editor = editor;
				context.Position = RelativeToolTipPosition.Left;
				MultipleAlternativesUI.PositionForm(this, menuPosition, context);

                myOriginalOffset = -1;

				ShowList( itemDescriptors );
			}

	        protected override void OnVisibleChanged(EventArgs e)
            {
                // Fires on every visibility change; restoring only on hide and only when no
                // surround ran keeps the caret where a surround left it.
                if (!Visible && myOriginalOffset != -1)
                {
                    myEditor.CaretModel.MoveToOffset(myOriginalOffset);
                }

                base.OnVisibleChanged (e);
            }

            public override void HandleKeyPress( KeyPressEventArgs e )
			{
				char shortcut = e.KeyChar;

				if ( Char.IsLetterOrDigit( shortcut ) )
				{
					foreach( ISurround surround in mySurrounds )
					{
						// Shortcuts match case-insensitively, so both 'T' and 't' select a
						// surround whose shortcut is 't'.
						if ( Char.ToLower( surround.Shortcut ) == Char.ToLower( shortcut ) )
						{
							// The selection can be gone by now, so the caret line is selected
							// again as in Execute.
							if ( myEditor.SelectionModel.GetSelection().Length == 0 )
							{
								myEditor.SelectionModel.SelectLineAtCaret();
							}

						    myOriginalOffset = -1;
                            surround.Execute( myEditor );

							this.Hide();
						}
					}

					// Every letter or digit is consumed even when no surround matches it; all
					// other keys go to the base list handling.
					e.Handled = true;
				}
				else
				{
					base.HandleKeyPress( e );
				}
			}
		}

		private class SurroundListItemDescriptor : ShortcutListItemDescriptor
		{
			private ISurround mySurround;

			public ISurround Surround
			{
				get
				{
					return mySurround;
				}
			}

			public SurroundListItemDescriptor ( ISurround surround ) :
				base( surround.Shortcut,  surround.Description  )
			{
				mySurround = surround;
			}
		}
	}
}
