/*
 * Splits one forward-only row stream into consecutive groups. The groups are exposed as row
 * enumerators that all share the same underlying cursor. Subclasses set the boundaries: OnNewRow
 * runs after each advance within a group and returns true to keep the row, and OnNewGroup runs as
 * each group starts. Groups must be read in order, moving on drains the rest of the current group,
 * and neither enumerator can be reset.
 */
using System.Collections;
using System.Collections.Generic;
using MelvitoData;

namespace DalraRa
{
  public abstract class RowGroups : IEnumerable<IEnumerator<IDataRow>>
  {
    protected readonly IEnumerator<IDataRow> rows;
    /// <summary>
    /// The single groups enumerator is created in the constructor, which already advances the
    /// cursor, and GetEnumerator always returns it, so the groups can be walked only once.
    /// </summary>
    readonly GroupsEnumerator docs;

    public RowGroups(IEnumerator<IDataRow> rows)
    {
      this.rows = rows;
      this.docs = new GroupsEnumerator(this);
    }

    protected virtual void OnNewGroup()
    {
    }

    protected virtual bool OnNewRow()
    {
      return false;
    }

    public IEnumerator<IEnumerator<IDataRow>> GetEnumerator()
    {
      return docs;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    class GroupsEnumerator : IEnumerator<IEnumerator<IDataRow>>
    {
      readonly RowGroups docs;
      bool eof;
      bool first;
      RowsEnumerator current;

      public GroupsEnumerator(RowGroups docs)
      {
        this.docs = docs;
        // Reads ahead to the first row, so an empty source yields no groups at all.
        this.eof = !docs.rows.MoveNext();
        this.first = true;
      }

      public IEnumerator<IDataRow> Current
      {
        get
        {
          if (eof)
          {
            throw new System.InvalidOperationException();
          }

          return current;
        }
      }

      object IEnumerator.Current
      {
        get { return this.Current; }
      }

      public void Dispose()
      {
      }

      public bool MoveNext()
      {
        if (eof)
        {
          return false;
        }

        if (first)
        {
          first = false;
        }
        else
        {
          // Skips rows the caller left unread. The row that ended the previous group becomes the
          // first row of the new one, unless the source has run out.
          while (!current.Eof)
          {
            current.MoveNext();
            if (eof)
            {
              return false;
            }
          }
        }
        current = new RowsEnumerator(this);
        docs.OnNewGroup();
        return true;
      }

      public void Reset()
      {
        throw new System.InvalidOperationException();
      }

      class RowsEnumerator : IEnumerator<IDataRow>
      {
        readonly GroupsEnumerator docs;
        bool first;

        public bool Eof { get; private set; }

        public RowsEnumerator(GroupsEnumerator docs)
        {
          this.docs = docs;
          this.first = true;
        }

        public IDataRow Current
        {
          get
          {
            if (Eof)
            {
              throw new System.InvalidOperationException();
            }

            return docs.docs.rows.Current;
          }
        }

        object IEnumerator.Current
        {
          get { return this.Current; }
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
          if (Eof)
          {
            return false;
          }

          // The first MoveNext yields the row the cursor already sits on, which is the row that
          // opened this group.
          if (first)
          {
            first = false;
          }
          else
          {
            if (docs.docs.rows.MoveNext())
            {
              // A false from OnNewRow leaves the cursor on a row that belongs to the next group.
              // For example, with rows A and B under PerRowGroups, group one yields A, the advance
              // to B ends it, and group two starts at B.
              Eof = !docs.docs.OnNewRow();
            }
            else
            {
              // Running out of rows ends both this group and the whole sequence of groups.
              docs.eof = true;
              Eof = true;
            }
          }

          return !Eof;
        }

        public void Reset()
        {
          throw new System.InvalidOperationException();
        }
      }
    }
  }
}
