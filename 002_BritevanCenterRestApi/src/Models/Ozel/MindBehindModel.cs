/*
 * Mirrors a conversation document: the root holds ids, dates, client data and arrays of Message
 * and Historylist, while Botinfo and Agentinfo describe the bot and the agent. The lowercase
 * property names serialize as written under Json.NET's default naming, and Json.NET matches
 * incoming keys without regard to case. Non-nullable DateTime fields become DateTime.MinValue when
 * missing, and a JSON null for one of them makes Json.NET throw during deserialization.
 */
using Britevan.Center.RestApi.Models.Stok;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class MindBehindModel
    {
        public string conversationId { get; set; }
        public string channelID { get; set; }
        public string companyID { get; set; }
        public Message[] messages { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public DateTime lastMessageDate { get; set; }
        /// <summary>
        /// Untyped object arrays receive whatever Json.NET builds for each element, such as JObject
        /// or JValue, so readers have to check element types at runtime.
        /// </summary>
        public object[] tags { get; set; }
        public string channelClientID { get; set; }
        public string clientID { get; set; }
        public Botinfo botInfo { get; set; }
        public Agentinfo agentInfo { get; set; }
        public bool isInternalHandedOver { get; set; }
        public Historylist[] historyList { get; set; }
        public string channelType { get; set; }
        public bool isEnded { get; set; }
        public bool isNewClient { get; set; }
        public DateTime firstAssignedTime { get; set; }
        public DateTime firstResponse { get; set; }
        public DateTime clientFirstResponse { get; set; }
        public string departmentID { get; set; }
        public string clientName { get; set; }
        public string clientPhone { get; set; }
        public object[] clientTags { get; set; }
        public object[] clientKeyValueProperties { get; set; }
        public string eventType { get; set; }
    }

    public class Botinfo
    {
        public string botID { get; set; }
        public string versionID { get; set; }
    }

    public class Agentinfo
    {
        public string agentID { get; set; }
        public string agentName { get; set; }
        public string agentSurname { get; set; }
        public DateTime forwardDate { get; set; }
        public string departmentID { get; set; }
    }

    /// <summary>
    /// Each message carries its own bot and agent info: Botinfo1 adds moduleID to the Botinfo
    /// fields, and Agentinfo1 has the same fields as Agentinfo in a different order.
    /// </summary>
    public class Message
    {
        public string oid { get; set; }
        public string content { get; set; }
        public string messageType { get; set; }
        public DateTime messageDate { get; set; }
        public string sendBy { get; set; }
        public string outerMessageID { get; set; }
        public Botinfo1 botInfo { get; set; }
        /// <summary>
        /// metadata and commandPayload are strings, so a nested JSON object in either place fails
        /// to deserialize rather than binding as text.
        /// </summary>
        public string metadata { get; set; }
        public string commandType { get; set; }
        public string commandPayload { get; set; }
        public Agentinfo1 agentInfo { get; set; }
        public string departmentMessageType { get; set; }
    }

    public class Botinfo1
    {
        public string botID { get; set; }
        public string versionID { get; set; }
        public string moduleID { get; set; }
    }

    public class Agentinfo1
    {
        public DateTime forwardDate { get; set; }
        public string departmentID { get; set; }
        public string agentID { get; set; }
        public string agentName { get; set; }
        public string agentSurname { get; set; }
    }

    public class Historylist
    {
        /// <summary>
        /// _id keeps its leading underscore so it matches a key of that exact name.
        /// </summary>
        public string _id { get; set; }
        public bool isAgent { get; set; }
        public string versionID { get; set; }
        public DateTime forwardDate { get; set; }
        public string departmentID { get; set; }
    }
}
