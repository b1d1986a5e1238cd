/*
 * A wizard page that exposes a title, a help key and a redraw request.
 */
using System;


namespace Miberio
{
	public interface IWizardView
	{
        String Title { get; }

        void ReDraw();

        String HelpKey { get; }
	}
}
