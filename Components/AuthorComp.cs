/*
 * Keeps the author list in the store under "authors"; each call loads the whole list and each
 * change saves it back. Create and Update refuse an ID or email that clashes with another
 * author's, ignoring case. Every other change goes through Change, which finds the author by exact
 * ID, hands it and the loaded list to a delegate, and saves the list whatever the delegate
 * returns. Passwords are compared as hex SHA-256 hashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LiteBlog.Common.Entities;
using LiteBlog.Components.Contracts;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components
{
    /// <summary>The authors; a new author's password is its ID, and five wrong passwords in a row lock it.</summary>
    public class AuthorComp : IAuthorComp
    {
        private const string Name = "authors";
        /// <summary>
        /// The fifth wrong password in a row sets Locked. From then on every login fails, even with
        /// the right password, until Unlock.
        /// </summary>
        private const int MaxAttempts = 5;

        public List<Author> Get()
        {
            return Load();
        }

        public Author Get(string id)
        {
            return Load().Find(a => a.ID == id);
        }

        public MethodResult Create(Author author)
        {
            var authors = Load();
            // Check runs against all authors, so an ID that differs only in case, such as "Bob"
            // against "bob", comes back as DuplicateId.
            var result = Check(authors, author, MethodResult.CreateSuccess);
            if (result == MethodResult.CreateSuccess)
            {
                // The first password is the ID itself, so author "bob" first logs in with "bob".
                author.PasswordHash = Hash(author.ID);
                authors.Add(author);
                Save(authors);
            }
            return result;
        }

        /// <summary>Changes the ID, name and email; the password, lock, primary and enabled state stay.</summary>
        public MethodResult Update(string olid, Author author)
        {
            return Change(olid, (old, authors) =>
            {
                // The author being changed is left out of the clash check, so keeping the same ID
                // or email is allowed. An unknown olid yields Failure from Change.
                var result = Check(authors.Where(a => a != old), author, MethodResult.UpdateSuccess);
                if (result == MethodResult.UpdateSuccess)
                {
                    // The new object replaces the old one at its index, so the fields the form
                    // doesn't carry are copied over first.
                    author.PasswordHash = old.PasswordHash;
                    author.Locked = old.Locked;
                    author.FailedAttempts = old.FailedAttempts;
                    author.IsPrimary = old.IsPrimary;
                    author.Enabled = old.Enabled;
                    authors[authors.IndexOf(old)] = author;
                }
                return result;
            });
        }

        public MethodResult Delete(string id)
        {
            return Change(id, (author, authors) =>
            {
                // The primary author can't be deleted; the list is still saved unchanged.
                if (author.IsPrimary)
                {
                    return MethodResult.PrimaryRecord;
                }
                authors.Remove(author);
                return MethodResult.DeleteSuccess;
            });
        }

        public MethodResult ValidateUser(string name, string password)
        {
            // The name is matched against the ID exactly. An unknown name gives LoginFailure
            // without revealing that the name doesn't exist.
            return Change(name, (author, authors) =>
            {
                // A disabled or locked author fails before the hash is checked, so the counter
                // doesn't move.
                if (!author.Enabled || author.Locked)
                {
                    return MethodResult.LoginFailure;
                }
                var right = author.PasswordHash == Hash(password);
                // For example, with 4 failures a wrong password makes 5 and locks the author,
                // while a right password resets the count to 0 and clears Locked.
                author.FailedAttempts = right ? 0 : author.FailedAttempts + 1;
                author.Locked = author.FailedAttempts >= MaxAttempts;
                return right ? MethodResult.LoginSuccess : MethodResult.LoginFailure;
            }, MethodResult.LoginFailure);
        }

        public MethodResult ChangePassword(string name, string password, string newPassword)
        {
            return Change(name, (author, authors) =>
            {
                // A wrong old password is refused but isn't counted as a failed attempt.
                if (author.PasswordHash != Hash(password))
                {
                    return MethodResult.LoginFailure;
                }
                author.PasswordHash = Hash(newPassword);
                return MethodResult.ChangePasswordSuccess;
            }, MethodResult.LoginFailure);
        }

        public MethodResult Unlock(string id)
        {
            return Change(id, (author, authors) =>
            {
                author.Locked = false;
                // Clearing the count too means the author gets a fresh run of five tries.
                author.FailedAttempts = 0;
                return MethodResult.UnlockSuccess;
            });
        }

        /// <summary>The author becomes the primary author, enabled and with the old primary's password.</summary>
        public MethodResult MakePrimary(string id)
        {
            return Change(id, (author, authors) =>
            {
                // If the author is already primary, primary is the same object: the flag is
                // cleared and set again, and the hash is copied onto itself.
                var primary = authors.Find(a => a.IsPrimary);
                if (primary != null)
                {
                    primary.IsPrimary = false;
                    author.PasswordHash = primary.PasswordHash;
                }
                author.IsPrimary = true;
                author.Enabled = true;
                return MethodResult.PrimarySuccess;
            });
        }

        public MethodResult Disable(string id, bool enable)
        {
            return Change(id, (author, authors) =>
            {
                // The primary author can be neither disabled nor enabled here; passing true for
                // enable enables the author.
                if (author.IsPrimary)
                {
                    return MethodResult.PrimaryRecord;
                }
                author.Enabled = enable;
                return enable ? MethodResult.EnableSuccess : MethodResult.DisableSuccess;
            });
        }

        /// <summary>DuplicateId or DuplicateEmail when another author has the ID or email, else success.</summary>
        private static MethodResult Check(IEnumerable<Author> others, Author author, MethodResult success)
        {
            // The ID is tested before the email, so an author clashing on both gets DuplicateId.
            if (others.Any(a => string.Equals(a.ID, author.ID, StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateId;
            }
            if (others.Any(a => string.Equals(a.Email, author.Email, StringComparison.OrdinalIgnoreCase)))
            {
                return MethodResult.DuplicateEmail;
            }
            return success;
        }

        /// <summary>Applies a change to the author with the id and saves the authors; missing when there is none.</summary>
        private MethodResult Change(string id, Func<Author, List<Author>, MethodResult> change, MethodResult missing = MethodResult.Failure)
        {
            // Lookup is exact and case-sensitive, unlike Check.
            var authors = Load();
            var author = authors.Find(a => a.ID == id);
            if (author == null)
            {
                return missing;
            }
            var result = change(author, authors);
            // The list is saved after every delegate run, including ones that return a refusal.
            Save(authors);
            return result;
        }

        private static string Hash(string password)
        {
            using (var sha = SHA256.Create())
            {
                // A null password is hashed as the empty string.
                var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
                return string.Concat(bytes.Select(b => b.ToString("x2")));
            }
        }

        private List<Author> Load()
        {
            return Store.Load<List<Author>>(Name);
        }

        private void Save(List<Author> authors)
        {
            Store.Save(Name, authors);
        }
    }
}
