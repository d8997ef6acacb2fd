/*
 * Root node of a DataModel tree: the constructor hands the owner and runtime node to DataNode, and
 * Query throws ArgumentNullException on every call, whatever parent is passed.
 */
using System;
using System.Collections.Generic;
using MelvitoData;

namespace DalraRa
{
    public class DataModelRoot : DataNode
    {

        public DataModelRoot(DataModel owner, RuntimeNodeModel node)
            : base(owner, node)
        {
        }

       

        //-------------- tree and query navigation


        public override IEnumerator<IDataRow> Query(IDataRow parent)
        {
            throw new ArgumentNullException("parent");
        }

    }
}
