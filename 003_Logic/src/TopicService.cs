/*
 * Reads and writes Topic rows (name, title, body) through the injected CofreEntities, saving on
 * each change.
 */
using System.Collections.Generic;
using System.Linq;
using Logic.Data;

namespace Logic
{
    public class TopicService : ITopicService
    {
        private readonly CofreEntities context;

        public TopicService(CofreEntities Context)
        {
            context = Context;
        }

        public void DeleteTopic(int topicId)
        {
            // A missing id is ignored silently, as in UpdateTopic.
            var topic = GetTopicById(topicId);
            if (topic == null)
                return;

            context.Topics.Remove(topic);
            context.SaveChanges();
        }

        public void InsertTopic(Topic topic)
        {
            context.Topics.Add(topic);
            context.SaveChanges();
        }

        public void UpdateTopic(Topic topic)
        {
            // Only Name, Title and Body are copied onto the stored row; other fields of the
            // argument are not written.
            var topicDb = GetTopicById(topic.TopicID);
            if (topicDb == null)
                return;

            topicDb.Name = topic.Name;
            topicDb.Title = topic.Title;
            topicDb.Body = topic.Body;
            context.SaveChanges();
        }

        public Topic GetTopicById(int topicId)
        {
            return context.Topics.FirstOrDefault(i => i.TopicID == topicId);
        }

        public Topic GetTopicByName(string name)
        {
            // Names are not forced unique here, so with duplicates the first row the database
            // returns wins.
            return context.Topics.FirstOrDefault(i => i.Name == name);
        }

        public List<Topic> GetAllTopics()
        {
            return context.Topics.OrderBy(i => i.Name).ToList();
        }
    }
}
