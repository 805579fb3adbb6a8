/*
 * Small JSON data holders: a named snapshot with text Content, and an error payload in which
 * ExceptionContent holds an id, a message and a list of ExceptionSubResults, each of which adds a
 * type.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace LanroVel.Inspector
{
    public class Snapshot
    {
        public String Content { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }

    }

    /// <summary>
    /// These are public fields, not properties; Newtonsoft.Json reads and writes public fields by
    /// default as well.
    /// </summary>
    public class ExceptionSubResults
    {
        public string id;
        public string message;
        public string type;
    }

    public class ExceptionContent
    {
        public string id;
        public string message;
        public List<ExceptionSubResults> subResults;
    }
}
