/*
 * Collects landing door values for one shaft door: HEIGHT and four values from the door's tables.
 * GetDoorParameter parses the door's tree name into shaft, entry group and entry numbers and
 * follows that path through the document. It then copies values from the ShaftDoor landing door
 * and its two named tables into the properties. GetDictionaryOfDoorParameter returns the five
 * properties keyed by their own names.
 */
using MibeRio.LDBIM.Import.XML;
using System;
using System.Collections.Generic;

namespace MibeRio.LDBIM.Import
{
    /// <summary>Holds the landing door parameters for the BIM exchange.</summary>
    public class BimExchangeParameter : BimExchangeBase
    {
        /// <summary>Gets or sets the height.</summary>
        public double? HEIGHT { get; set; }

        /// <summary>Gets or sets the width.</summary>
        public double? DD_DW { get; set; }

        /// <summary>Gets or sets the LDXWbLong DT_K.</summary>
        public double? DT_K { get; set; }

        /// <summary>Gets or sets the DD_Z_X5.</summary>
        public double? DD_Z_X5 { get; set; }

        /// <summary>Gets or sets the DD_Z_X2.</summary>
        public double? DD_Z_X2 { get; set; }

        public BimExchangeParameter() { }

        /// <summary>
        /// The keys come from nameof, so they equal the property names, such as 'HEIGHT'; a value
        /// is null when GetDoorParameter found nothing for it.
        /// </summary>
        public Dictionary<string, double?> GetDictionaryOfDoorParameter()
        {
            Dictionary<string, double?> dictDoorParam = new Dictionary<string, double?>()
            {
                { nameof(HEIGHT), HEIGHT },
                {nameof(DD_DW),DD_DW },
                { nameof(DT_K), DT_K },
                { nameof(DD_Z_X5), DD_Z_X5 },
                {nameof(DD_Z_X2), DD_Z_X2 }
            };

            return dictDoorParam;
        }

        /// <summary>
        /// Returns false only when the tree name is blank or the document has no shafts; if a later
        /// parse or match fails, it still returns true and leaves the properties that were not
        /// reached as they were.
        /// </summary>
        public bool GetDoorParameter(BimExchangeLDXDocument bimLDXDocument, string ldTreeName)
        {

            if (string.IsNullOrWhiteSpace(ldTreeName) || bimLDXDocument?.LDXShafts == null)
                return false;


            int shaftno = -1;
            int entriesno = -1;
            int entryno = -1;

            // For example 'Shaft1.Entries2.E0.ShaftDoor.' becomes 'Shaft1.Entries2.E0' and splits
            // into 'Shaft1', 'Entries2' and 'E0', giving shaftno 1, entriesno 1 and entryno 0.
            string treeName = ldTreeName.Replace(".ShaftDoor.", "");
            string[] treeNameSplit = treeName.Split('.');

            // get Shaft No
            int index = treeNameSplit[0].IndexOf("Shaft");
            if (index > -1)
            {
                // Everything up to and including 'Shaft' is removed (5 is its length), so
                // 'LDShaft3' gives 3; the number is then used as the shaft index as it stands.
                if (int.TryParse(treeNameSplit[0].Remove(0, index + 5), out _))
                {
                    shaftno = Convert.ToInt32(treeNameSplit[0].Remove(0, index + 5));
                }
            }

            // get Entries No
            if (treeNameSplit.Length > 1 && int.TryParse(treeNameSplit[1].Replace("Entries", ""), out _))
            {
                // The entry group number counts from one in the name and is made zero-based here,
                // so 'Entries0' gives -1 and fails the check below.
                entriesno = Convert.ToInt32(treeNameSplit[1].Replace("Entries", "")) - 1;
            }

            // get Entry No
            if (treeNameSplit.Length > 2 && int.TryParse(treeNameSplit[2].Replace("E", ""), out _))
            {
                // Replace removes every 'E' in the part, not only the leading one; the number is
                // used as the entry index as it stands.
                entryno = Convert.ToInt32(treeNameSplit[2].Replace("E", ""));
            }

            // Each index must lie within its array, because the path below indexes without range
            // checks and would throw an IndexOutOfRangeException.
            if (shaftno > -1 && entriesno > -1 && entryno > -1)
            {
                foreach (BimExchangeLDXLandingDoor connDoor in bimLDXDocument.LDXShafts[shaftno].LDXEntries[entriesno].LDXEntry[entryno].LDXLandingDoor)
                {
                    // Only landing doors named ShaftDoor are read; if several match, the values of
                    // the last one remain.
                    if (connDoor.TreeName == "ShaftDoor")
                    {
                        // ShaftDoor Height
                        HEIGHT = connDoor.HEIGHT;

                        // DT_K
                        foreach (BimExchangeLDXTable obTable in connDoor.LDXTableInLandingDoor ?? Array.Empty<BimExchangeLDXTable>())
                        {
                            // The table's DT_K is a long and is widened to double when assigned.
                            if (obTable.TreeName == "L_DoorTypeTab")
                            {
                                DT_K = obTable.DT_K;
                            }
                            // The dimension table supplies the three remaining values together; if
                            // it occurs more than once, the last one wins.
                            if (obTable.TreeName == "L_DoorDimTab")
                            {
                                DD_DW = obTable.DD_DW;
                                DD_Z_X2 = obTable.DD_Z_X2;
                                DD_Z_X5 = obTable.DD_Z_X5;
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
