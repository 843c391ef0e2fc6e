/*
 * Holds a subcategory's id and name; NewId derives ids from a random GUID string.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Obderex.Toolbox;
using IXInterface;

namespace ModelLib
{
    public class SubcategoryInfo
    {
        public int CatId;
        public string Name;

        public SubcategoryInfo(string name, int id)
        {
            CatId = id; Name = name;
        }

        public SubcategoryInfo Copy()
        {
            return new SubcategoryInfo(Name, CatId);
        }

        public static int NewId()
        {
            var guid = Randomizer.NewGuid();
            // Hashes the GUID's ASCII bytes by CRC, casts to int, then drops the sign.
            int id = Math.Abs((int)CrcUtils.CalculateCRC(
                Encoding.ASCII.GetBytes(guid)));
            // Zero becomes 1, so returned ids are positive.
            if (id == 0) id++;
            return id;
        }
    }
}
