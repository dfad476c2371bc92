/*
 * Creates a slash-separated folder path in the signed-in user's mailbox through the Graph client
 * in ConstantsDll.graphClientTar, one segment at a time, and returns the Graph ID of the deepest
 * folder. The first segment is posted as a top-level mail folder; each later segment is posted as
 * a child of the folder created or found just before it, with createdFolderID carrying that parent
 * from one step to the next. Each post that fails is logged through LogDll. A duplicate-name
 * failure is resolved by looking up the existing folder with FindFolderOut or GetFolderID. A set
 * of transient or authorization failures gets one token refresh through RefreshOTar and one retry.
 */
using System;
using Microsoft.Graph.Models;

namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Walks dir from left to right, for example "Archive/2020/Q1": "Archive" is created at the
        /// top, "2020" under it and "Q1" under that, and the ID of "Q1" is returned. Any
        /// unrecoverable step returns the empty string, so callers can test for "" rather than
        /// catch exceptions. A null dir throws on the first IndexOf call and ends in the outer
        /// catch, which also returns "".
        /// </summary>
        public string CreateFolderOut(string dir)
        {
            // Holds the position of the next slash; it starts at 0 only so the while condition
            // lets the first pass run, and -1 later marks the final segment.
            int ixx = 0;
            // The part of the path still to be processed; each handled segment and its slash are
            // removed from the front.
            string pathAfterStr = dir;

            // Name of the segment being created; while it is empty the current segment is treated
            // as the first one and goes to the top level.
            string tmpfl = "";
            // ID of the most recent folder created or found, used as the parent for the next
            // segment and returned at the end.
            string createdFolderID = "";

            // The outer try turns any exception escaping the loop into a logged error and an empty
            // result.
            try
            {
            // The loop ends through the break statements in the final-segment branch, or early
            // through the breaks and returns on failure.
            while (ixx != -1)
            {
                // A slash means there is at least one more segment after this one; no slash means
                // pathAfterStr is the last segment.
                ixx = pathAfterStr.IndexOf("/");
                if (ixx != -1)
                {
                    // The text before the slash is the segment name; for "Archive/2020" this gives
                    // "Archive".
                    string subfl = pathAfterStr.Substring(0, ixx);

                    // The first-segment test depends on tmpfl being empty, so an empty leading
                    // segment keeps the next segment at the top level as well.
                    if (tmpfl.Length <= 0)
                    {
                        tmpfl = subfl;

                        // A visible folder named after the segment, posted as a top-level mail
                        // folder of the user.
                        MailFolder mfl = new MailFolder
                        {

                               DisplayName = tmpfl,
                               IsHidden = false

                           };

                           try
                           {
                               // Stays null unless a post, a retry or a duplicate lookup produces
                               // a folder; a null here after error handling ends the method with
                               // "".
                               MailFolder flPost = null;
                               try
                               {
                                   // GetAwaiter().GetResult() blocks until the request completes
                                   // and rethrows the original exception rather than an
                                   // AggregateException, so the catch below sees the service error
                                   // text directly.
                                   flPost = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(mfl).GetAwaiter().GetResult();
                               }
                               catch (Exception ex)
                               {
                                   // The full ToString text is used, including inner exceptions
                                   // and stack, because the handling below picks a path by
                                   // searching for known message fragments in it.
                                   string etx = string.Format("{0}", ex);
                                   bool blE = LogDll.WriteErrorLog("MyCreateFolder" + etx + "\r\n");

                               // A duplicate-key message means the folder is taken to exist
                               // already; its object is looked up by name with an empty parent ID,
                               // the form used here for a top-level folder.
                               if (etx.IndexOf("An item with the same key has already been added") != -1)
                               {
                                   // If the lookup returns null, flPost stays null and the method
                                   // returns "" below.
                                   MailFolder flTm = FindFolderOut(tmpfl, "");
                                   if (flTm != null) { flPost = flTm; }

                               }
                               else
                               if (etx.IndexOf("The remote server returned an error: (503) Server Unavailable.", 0) != -1
                            || etx.IndexOf("The remote server returned an error: (500) Internal Server Error.", 0) != -1
                            || etx.IndexOf("The remote server returned an error: (410) Resource no longer available at the origin server that the gateway could contact.", 0) != -1
                            || etx.IndexOf("The remote server returned an error: (404) Not Found.", 0) != -1
                            || etx.IndexOf("The remote server returned an error: (401) ", 0) != -1
                            || etx.IndexOf("Got a 504 on the request.", 0) != -1
                            || etx.IndexOf("The remote server returned an error: (429) Too Many Requests.", 0) != -1
                            || etx.IndexOf("The underlying connection was closed: Could not establish trust relationship for the SSL/TLS secure channel.", 0) != -1
                            || etx.IndexOf("provider RSACryptoServiceProvider failed to sign the hash using signHash(), error code CryptographicException", 0) != -1)
                               {

                                   // For server, throttling, not-found, 401 and TLS or signing
                                   // errors, the target token is refreshed before one more
                                   // attempt; any other message leaves flPost null.
                                   if (RefreshOTar())
                                   {
                                       try
                                       {
                                           // The single retry after refresh; if it fails too, the
                                           // failure is only logged and the null flPost ends the
                                           // method.
                                           flPost = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(mfl).GetAwaiter().GetResult();
                                       }
                                       catch (Exception ex2)
                                       {
                                           string etx2 = string.Format("{0}", ex2);
                                           bool blE2 = LogDll.WriteErrorLog("MyCreateFolder" + etx2 + "\r\n  After Refresh");

                                       }
                                   }
                                   else
                                   {
                                       bool blE2 = LogDll.WriteErrorLog("MyCreateFolder Outlook Refresh Token Acquide Fail");
                                       // This break leaves the whole while loop, so the method
                                       // returns createdFolderID, which for a first segment is
                                       // normally still empty.
                                       break;
                                   }
                               }
                           }

                               // On success the new or found folder's ID becomes the parent for
                               // the next segment.
                               if (flPost != null) { createdFolderID = flPost.Id; }
                           else { return ""; }

                           }
                           catch(Exception ex)
                           {
                               // Reached when something outside the inner catch throws, such as
                               // FindFolderOut or RefreshOTar, or when the inner catch itself
                               // throws.
                               string etxfl = string.Format("{0}", ex);
                               bool blcfl = LogDll.WriteErrorLog("MyCreateFolder" + etxfl + "\r\n MyCreateFolder:CreateByGraphSDK(FRST) ");

                               // Only a duplicate-key failure is resolved here; for any other
                               // message the loop carries on with createdFolderID unchanged.
                               if (etxfl.Contains("An item with the same key has already been added"))
                               {
                                   try
                                   {
                                       // GetFolderID gets the current name and parent ID; if it
                                       // throws, the failure is swallowed and createdFolderID
                                       // keeps its earlier value.
                                       createdFolderID = GetFolderID(tmpfl, createdFolderID);
                                   }
                                   catch
                                   {

                                   };
                               }
                           }
                    }
                    else
                    {
                        // Later segments are created inside the folder from the previous step, so
                        // createdFolderID must already hold that folder's ID.
                        tmpfl = subfl;
                        MailFolder mfl = new MailFolder
                        {
                            DisplayName = tmpfl,
                            IsHidden = false

                        };
                        try
                        {
                            MailFolder flPost = null;
                            try
                            {
                                // Posts to the ChildFolders collection of the parent folder held
                                // in createdFolderID.
                                flPost = ConstantsDll.graphClientTar.Me.MailFolders[createdFolderID].ChildFolders.PostAsync(mfl).GetAwaiter().GetResult();
                            }
                            catch (Exception ex)
                            {
                                string etx = string.Format("{0}", ex);
                                bool blE = LogDll.WriteErrorLog("MyCreateFolder" + etx + "\r\n");

                                if (etx.IndexOf("An item with the same key has already been added") != -1)
                                {
                                    // The duplicate lookup is scoped to the parent folder, so a
                                    // same-named folder elsewhere in the mailbox is not picked up.
                                    MailFolder flTm = FindFolderOut(tmpfl, createdFolderID);
                                    if (flTm != null) { flPost = flTm; }

                                }
                                else
                                if (etx.IndexOf("The remote server returned an error: (503) Server Unavailable.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (500) Internal Server Error.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (410) Resource no longer available at the origin server that the gateway could contact.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (404) Not Found.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (401) ", 0) != -1
                                || etx.IndexOf("Got a 504 on the request.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (429) Too Many Requests.", 0) != -1
                                || etx.IndexOf("The underlying connection was closed: Could not establish trust relationship for the SSL/TLS secure channel.", 0) != -1
                                || etx.IndexOf("provider RSACryptoServiceProvider failed to sign the hash using signHash(), error code CryptographicException", 0) != -1)
                                {

                                    // Same refresh-and-retry handling as for the top-level
                                    // segment, but a failed refresh returns "" at once instead of
                                    // leaving the loop.
                                    if (RefreshOTar())
                                    {
                                        try
                                        {
                                            flPost = ConstantsDll.graphClientTar.Me.MailFolders[createdFolderID].ChildFolders.PostAsync(mfl).GetAwaiter().GetResult();
                                        }
                                        catch (Exception ex2)
                                        {
                                            string etx2 = string.Format("{0}", ex2);
                                            bool blE2 = LogDll.WriteErrorLog("MyCreateFolder" + etx2 + "\r\n  After Refresh");

                                        }
                                    }
                                    else
                                    {
                                        bool blE2 = LogDll.WriteErrorLog("MyCreateFolder Outlook Refresh Token Acquide Fail");
                                        return "";
                                    }
                                }
                            }
                            // The found or created child becomes the parent for the segment after
                            // it.
                            if (flPost != null) { createdFolderID = flPost.Id; }
                            else { return ""; }

                        }
                        catch (Exception ex)
                        {
                            string etxfl = string.Format("{0}", ex);
                            bool blcfl = LogDll.WriteErrorLog("MyCreateFolder" + etxfl + "\r\n  MyCreateDrive:CreateByGraphSDK ");

                            if (etxfl.Contains("An item with the same key has already been added"))
                            {
                                try
                                {
                                    // Same fallback as the top-level case, here searching inside
                                    // the current parent.
                                    createdFolderID = GetFolderID(tmpfl, createdFolderID);
                                }
                                catch
                                {

                                };
                            }
                        }
                    }

                    // Drops the segment and its slash, so "Archive/2020/Q1" becomes "2020/Q1" for
                    // the next pass.
                    pathAfterStr = pathAfterStr.Remove(0, ixx + 1);
                }
                else
                {

                    // No slash is left, so this pass handles the last segment, and every path out
                    // of this branch ends the loop.
                    if (tmpfl.Length <= 0)
                    {
                        // Reached only when dir has no usable earlier segment, for example "Inbox"
                        // alone, so the whole remaining text becomes one top-level folder.
                        tmpfl = pathAfterStr;

                        MailFolder mfl = new MailFolder
                        {
                            DisplayName = tmpfl,
                            IsHidden = false

                        };

                        try
                        {
                            MailFolder flPost = null;
                            try
                            {
                                // Same top-level post as in the first branch, applied to the final
                                // remaining name.
                                flPost = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(mfl).GetAwaiter().GetResult();
                            }
                            catch (Exception ex)
                            {
                                string etx = string.Format("{0}", ex);
                                bool blE = LogDll.WriteErrorLog("MyCreateFolder" + etx + "\r\n");

                                if (etx.IndexOf("An item with the same key has already been added") != -1)
                                {
                                    // Duplicate names are looked up as a top-level folder, as in
                                    // the first branch.
                                    MailFolder flTm = FindFolderOut(tmpfl, "");
                                    if (flTm != null) { flPost = flTm; }

                                }
                                else
                                if (etx.IndexOf("The remote server returned an error: (503) Server Unavailable.", 0) != -1
                             || etx.IndexOf("The remote server returned an error: (500) Internal Server Error.", 0) != -1
                             || etx.IndexOf("The remote server returned an error: (410) Resource no longer available at the origin server that the gateway could contact.", 0) != -1
                             || etx.IndexOf("The remote server returned an error: (404) Not Found.", 0) != -1
                             || etx.IndexOf("The remote server returned an error: (401) ", 0) != -1
                             || etx.IndexOf("Got a 504 on the request.", 0) != -1
                             || etx.IndexOf("The remote server returned an error: (429) Too Many Requests.", 0) != -1
                             || etx.IndexOf("The underlying connection was closed: Could not establish trust relationship for the SSL/TLS secure channel.", 0) != -1
                             || etx.IndexOf("provider RSACryptoServiceProvider failed to sign the hash using signHash(), error code CryptographicException", 0) != -1)
                                {

                                    if (RefreshOTar())
                                    {
                                        try
                                        {
                                            flPost = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(mfl).GetAwaiter().GetResult();
                                        }
                                        catch (Exception ex2)
                                        {
                                            string etx2 = string.Format("{0}", ex2);
                                            bool blE2 = LogDll.WriteErrorLog("MyCreateFolder" + etx2 + "\r\n  After Refresh");

                                        }
                                    }
                                    else
                                    {
                                        bool blE2 = LogDll.WriteErrorLog("MyCreateFolder Outlook Refresh Token Acquide Fail");
                                        // Leaves the loop on a failed refresh; for a path made of
                                        // one name, createdFolderID is still empty, so the method
                                        // returns "".
                                        break;
                                    }
                                }
                            }
                            // For a path of one name, the ID stored here is the method's result.
                            if (flPost != null) { createdFolderID = flPost.Id; }
                            else { return ""; }
                            // The last segment is done, so the loop ends and createdFolderID is
                            // returned.
                            break;
                        }
                        catch (Exception ex)
                        {
                            string etxfl = string.Format("{0}", ex);
                            bool blcfl = LogDll.WriteErrorLog("MyCreateFolder" + etxfl + "\r\n MyCreateFolder:CreateByGraphSDK(FRST) ");

                            if (etxfl.Contains("An item with the same key has already been added"))
                            {
                                try
                                {
                                    // If the lookup throws, createdFolderID keeps its previous
                                    // value, which is what the method then returns.
                                    createdFolderID = GetFolderID(tmpfl, createdFolderID);
                                }
                                catch
                                {

                                };
                            }
                            // The loop also ends after a handled failure, because no segment
                            // remains.
                            break;
                        }
                    }
                    else
                    {
                        // The final segment of a multi-level path, created as a child of the
                        // folder from the previous step.
                        tmpfl = pathAfterStr;

                        MailFolder mfl = new MailFolder
                        {
                            DisplayName = tmpfl,
                            IsHidden = false

                        };

                        try
                        {
                            MailFolder flPost = null;
                            try
                            {
                                // Posts the last name under the folder whose ID came from the
                                // previous pass.
                                flPost = ConstantsDll.graphClientTar.Me.MailFolders[createdFolderID].ChildFolders.PostAsync(mfl).GetAwaiter().GetResult();
                            }
                            catch (Exception ex)
                            {
                                string etx = string.Format("{0}", ex);
                                bool blE = LogDll.WriteErrorLog("MyCreateFolder" + etx + "\r\n");

                                if (etx.IndexOf("An item with the same key has already been added") != -1)
                                {
                                    // Looks for an existing folder of this name under the same
                                    // parent.
                                    MailFolder flTm = FindFolderOut(tmpfl, createdFolderID);
                                    if (flTm != null) { flPost = flTm; }

                                }
                                else
                                if (etx.IndexOf("The remote server returned an error: (503) Server Unavailable.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (500) Internal Server Error.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (410) Resource no longer available at the origin server that the gateway could contact.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (404) Not Found.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (401) ", 0) != -1
                                || etx.IndexOf("Got a 504 on the request.", 0) != -1
                                || etx.IndexOf("The remote server returned an error: (429) Too Many Requests.", 0) != -1
                                || etx.IndexOf("The underlying connection was closed: Could not establish trust relationship for the SSL/TLS secure channel.", 0) != -1
                                || etx.IndexOf("provider RSACryptoServiceProvider failed to sign the hash using signHash(), error code CryptographicException", 0) != -1)
                                {

                                    if (RefreshOTar())
                                    {
                                        try
                                        {
                                            flPost = ConstantsDll.graphClientTar.Me.MailFolders[createdFolderID].ChildFolders.PostAsync(mfl).GetAwaiter().GetResult();
                                        }
                                        catch (Exception ex2)
                                        {
                                            string etx2 = string.Format("{0}", ex2);
                                            bool blE2 = LogDll.WriteErrorLog("MyCreateFolder" + etx2 + "\r\n  After Refresh");

                                        }
                                    }
                                    else
                                    {
                                        bool blE2 = LogDll.WriteErrorLog("MyCreateFolder Outlook Refresh Token Acquide Fail");
                                        // A failed token refresh at the last level gives up with
                                        // "" rather than returning the parent's ID.
                                        return "";
                                    }
                                }
                            }
                            if (flPost != null) { createdFolderID = flPost.Id; }
                            else { return ""; }
                            // The deepest folder has been created or found, so the loop ends and
                            // its ID is returned.
                            break;
                        }
                        catch (Exception ex)
                        {
                            string etxfl = string.Format("{0}", ex);
                            bool blcfl = LogDll.WriteErrorLog("MyCreateFolder" + etxfl + "\r\n  MyCreateDrive:CreateByGraphSDK ");

                            if (etxfl.Contains("An item with the same key has already been added"))
                            {
                                try
                                {
                                    // On a duplicate-name failure the existing child's ID becomes
                                    // the result; if the lookup throws, the parent's ID is what
                                    // remains in createdFolderID.
                                    createdFolderID = GetFolderID(tmpfl, createdFolderID);
                                }
                                catch
                                {

                                };
                            }
                            // Ends the loop after the failure, since no segment remains to
                            // process.
                            break;
                        }
                    }


                }
            }
            }
            catch (Exception ex)
            {
                // Catches what the inner handlers let through, such as a null dir, logs it with
                // this method's tag and returns the empty-string failure value.
                string etxOut = string.Format("{0}", ex);
                LogDll.WriteErrorLog("MyCreateFolder" + etxOut + "\r\n MyCreateFolder:CreateFolderOut ");
                return "";
            }


            // Holds the ID of the deepest folder created or found, or an earlier value when a
            // fallback lookup failed.
            return createdFolderID;

        }
    }
}
