/*
 * Declares create, read, update and delete for Topic records, with lookup by id or by name.
 */
using System.Collections.Generic;
using Logic.Data;

namespace Logic
{
    public interface ITopicService
    {
        void DeleteTopic(int topicId);
        void InsertTopic(Topic topic);
        void UpdateTopic(Topic topic);
        Topic GetTopicById(int topicId);
        Topic GetTopicByName(string name);
        List<Topic> GetAllTopics();     
    }
}
