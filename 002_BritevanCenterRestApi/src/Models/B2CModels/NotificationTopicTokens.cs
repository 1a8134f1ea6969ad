/*
 * Attaches one MobilToken string to a notification topic through TopicGuid and TopicGu.
 */
using System;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class NotificationTopicTokens
{
    public Guid Guid { get; set; }

    public Guid TopicGuid { get; set; }

    public string MobilToken { get; set; }

    public virtual NotificationTopics TopicGu { get; set; }
}
