/*
 * Notification type tagged with the QuestLog app, carrying no payload.
 */
namespace ZalveTec.Larry
{
	public class QuestUpdatedNotificationData : BaseNotificationData
	{
		protected QuestUpdatedNotificationData() : base(NotificationsAppEnum.QuestLog)
		{
		}
	}
}
