namespace ZalveTec.Larry
{
    /// <summary>
    /// The pages of the quest log's scroll rect, in page order.
    /// </summary>
    public enum QuestlogViewScreenEnum
    {
        QuestlogQuestGiversScreen,
        QuestlogQuestsScreen,
    }
}
