/*
 * Pairs a pallrows count with parray, a list of ClassGroupItem entries; nothing here keeps the two
 * in step.
 */
using TraceBoard.Models.CloudProxy.Enums;
using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class ClassGroupReturn
    {
        public int pallrows { get; set; }
        public List<ClassGroupItem> parray { get; set; }
       
    }
}
