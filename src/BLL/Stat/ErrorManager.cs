/*
 * Reports an error by throwing an ApplicationException with the given message, which ends the
 * caller's current path.
 */
using System;

namespace BLL.Stat
{
    /// <summary>出错处理：把错误交给站点的出错页（未处理异常的错误页；AjaxPro 调用时成为返回给页面的 error）</summary>
    public class ErrorManager
    {
        public void GoToErrorPage(int type, string message)
        {
            throw new ApplicationException(message);
        }
    }
}
