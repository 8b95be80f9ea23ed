/*
 * Declares the callback shapes the controls use for message requests, recipient deletion and
 * number display.
 */
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager
{
    public delegate void MessageSelectionHandler(object sender, int messageId);

    public delegate void RecipientDeleteHandler(object sender, Recipient recipient);

    public delegate void RecipientNumberDisplayHandler();
}
