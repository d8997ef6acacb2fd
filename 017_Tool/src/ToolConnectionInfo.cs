namespace Tool
{
   /// <summary>
   /// A global connection of the tool as kept in its global store entry; Id is a Guid string.
   /// </summary>
   public class ToolConnectionInfo
   {
      public string Id { get; set; }

      public string Name { get; set; }
   }
}
