/*
 * Names a notification topic owned by a company and holds its token rows; the constructor starts
 * that set empty so tokens can be added without a null check.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.B2CModels;

public class NotificationTopics
{
    public NotificationTopics()
    {
        NotificationTopicTokens = new HashSet<NotificationTopicTokens>();
    }

    public Guid Guid { get; set; }

    public Guid CompanyGuid { get; set; }

    public string TopicName { get; set; }

    public virtual Companies CompanyGu { get; set; }

    public virtual ICollection<NotificationTopicTokens> NotificationTopicTokens { get; set; }
}
