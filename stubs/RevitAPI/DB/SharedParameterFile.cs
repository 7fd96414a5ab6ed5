// Stands in for Revit's API (the host program): the shared-parameter file, read and written as tab-separated text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
    public class DefinitionFile
    {
        internal DefinitionFile(string filename)
        {
            Filename = filename;
            Groups = new DefinitionGroups(this);
        }

        internal string Filename { get; }
        public DefinitionGroups Groups { get; }

        internal static DefinitionFile Read(string filename)
        {
            var file = new DefinitionFile(filename);
            var groupNames = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(filename))
            {
                var cells = line.Split('\t');
                if (cells[0] == "GROUP" && cells.Length >= 3)
                {
                    groupNames[cells[1]] = cells[2];
                    file.Groups.AddInternal(cells[2]);
                }
                else if (cells[0] == "PARAM" && cells.Length >= 6 && Guid.TryParse(cells[1], out var guid)
                    && groupNames.TryGetValue(cells[5], out var groupName))
                {
                    var options = new ExternalDefinitionCreationOptions(cells[2], new ForgeTypeId(cells[3]))
                    {
                        GUID = guid,
                        Visible = cells.Length <= 6 || cells[6] != "0",
                        Description = cells.Length > 7 ? cells[7] : "",
                    };
                    var group = file.Groups.get_Item(groupName);
                    group.Definitions.AddInternal(new ExternalDefinition(options));
                }
            }
            return file;
        }

        internal void Write()
        {
            var sb = new StringBuilder();
            sb.Append("# This is a Revit shared parameter file.\r\n# Do not edit manually.\r\n");
            sb.Append("*META\tVERSION\tMINVERSION\r\nMETA\t2\t1\r\n");
            sb.Append("*GROUP\tID\tNAME\r\n");
            var groups = Groups.ToList();
            for (int i = 0; i < groups.Count; i++)
                sb.Append("GROUP\t").Append(i + 1).Append('\t').Append(groups[i].Name).Append("\r\n");
            sb.Append("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE\r\n");
            for (int i = 0; i < groups.Count; i++)
            {
                foreach (ExternalDefinition d in groups[i].Definitions)
                {
                    sb.Append("PARAM\t").Append(d.GUID.ToString("D", CultureInfo.InvariantCulture)).Append('\t').Append(d.Name).Append('\t')
                      .Append(d.GetDataType().TypeId).Append("\t\t").Append(i + 1).Append('\t').Append(d.Visible ? 1 : 0).Append('\t')
                      .Append(d.Description).Append("\t1\t0\r\n");
                }
            }
            File.WriteAllText(Filename, sb.ToString(), Encoding.Unicode);
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        readonly DefinitionFile m_file;
        readonly List<DefinitionGroup> m_items = new List<DefinitionGroup>();

        internal DefinitionGroups(DefinitionFile file) { m_file = file; }

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public DefinitionGroup this[string name] => get_Item(name);

        public DefinitionGroup get_Item(string name) => m_items.FirstOrDefault(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            if (get_Item(name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A group named " + name + " exists already.");
            var group = AddInternal(name);
            m_file.Write();
            return group;
        }

        internal DefinitionGroup AddInternal(string name)
        {
            var group = get_Item(name);
            if (group == null) m_items.Add(group = new DefinitionGroup(m_file, name));
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name)
        {
            Name = name;
            Definitions = new Definitions(file);
        }

        internal string Name { get; }
        public Definitions Definitions { get; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        readonly DefinitionFile m_file;
        readonly List<Definition> m_items = new List<Definition>();

        internal Definitions(DefinitionFile file) { m_file = file; }

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Definition this[string name] => get_Item(name);

        public Definition get_Item(string name) => m_items.FirstOrDefault(d => d.Name == name);

        public Definition Create(ExternalDefinitionCreationOptions option)
        {
            if (get_Item(option.Name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A parameter named " + option.Name + " exists already in the group.");
            var definition = new ExternalDefinition(option);
            m_items.Add(definition);
            m_file.Write();
            return definition;
        }

        internal void AddInternal(Definition definition) => m_items.Add(definition);

        public IEnumerator<Definition> GetEnumerator() => m_items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
