/*
 * Handler shape taking a message id and a message object, returning a bool.
 */
namespace Quaterex.ProjectM.LibClient
{
	delegate bool MessageProc(int msgId, object msgObj);
}
