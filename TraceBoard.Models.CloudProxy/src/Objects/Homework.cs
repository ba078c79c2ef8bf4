/*
 * Homework payload pairing plessonid with a list of HomeworkResourceItem entries.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class Homework 
    {
        public String plessonid { get; set; }
        public List<HomeworkResourceItem> parray { get; set; }
    }
}
