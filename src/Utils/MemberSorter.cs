/*
 * Sorts a member list in place by LastName with culture-sensitive string.Compare; null last names
 * sort first.
 */
using Registry_Management.Models;
using System;
using System.Collections.Generic;

namespace Registry_Management.Utils
{
    public class MemberSorter {
        public static void SortByLastName(List<Member> members) {
            members.Sort((x, y) => string.Compare(x.LastName, y.LastName));
        }
    }
}
