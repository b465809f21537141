/*
 * Routes WindowBase's sealed OnClosed into an overridable OnClosed whose base call runs the
 * standard Window closing logic, so overrides must call base to reach it.
 */
using System;
using System.Windows;


namespace BriteZa.VirtualLCD
{
    /// <summary>マウスのドラッグ操作での移動をサポートし、Closedイベントの発生を検知できるWindow。</summary>
    public class Window : WindowBase
    {
        #region Windowのメソッドの処理をオーバーライドする特殊な仕組み

        protected virtual void OnClosed(EventArgs e)
        {
            this.InvokeOriginalOnClosed(e);
        }

        protected sealed override void InvokeOnClosedOverrides(EventArgs e)
        {
            this.OnClosed(e);
        }

        private void InvokeOriginalOnClosed(EventArgs e)
        {
            base.InvokeOriginalOnClosed(e);
        }
        #endregion
    }
}
