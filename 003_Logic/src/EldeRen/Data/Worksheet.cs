/*
 * Sheet with an id, a title and a value string, together with the employees attached to it.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;

namespace Logic.EldeRen.Data
{
    public class Worksheet
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Value { get; set; }

        public List<Employee> ListEmployee { get; set; }
    }
}
