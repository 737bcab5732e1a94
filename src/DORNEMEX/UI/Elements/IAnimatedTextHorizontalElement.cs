/*
 * Extends IHorizontalElement with three animations returned as IEnumerator steps: text in, text
 * out and badge in.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.ElementControllers;

namespace DORNEMEX.UI.Elements
{  
    public interface IAnimatedTextHorizontalElement : IHorizontalElement
    {
    	IEnumerator AnimateInText();
    	IEnumerator AnimateOutText();
    	IEnumerator AnimateInBadge();
    }
}
