using System;
using System.Collections.Generic;
using System.Linq;
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Agent
{
    public static class Actions
    {
        /// <summary>
        /// The due messages: unsent dated messages up to one hour from now, overdue ones included.
        /// </summary>
        public static IEnumerable<Message> GetMessages()
        {
            var context = Helpers.GetDataContext();
            var dueDate = DateTime.Now.Add(new TimeSpan(1, 0, 0));
            return context.Messages.Where(m => !m.IsSent && m.Date.HasValue && m.Date.Value <= dueDate);
        }
    }
}
