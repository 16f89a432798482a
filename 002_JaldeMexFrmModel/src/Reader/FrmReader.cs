using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JaldeMex.FrmModel.Reader {
    /// <summary>
    ///     Simple parser for a .FRM configuration file which facilitates reading the file block by
    ///     block. The block types in the FRM file are: COMMAND, DEFAULTFILES, PRINTHDR, FORM,
    ///     and MENU.
    /// </summary>
    public class FrmReader : IBlockReader, IDisposable {
        private static readonly string[] prefixes = {
            CommandPrefix,
            DefaultFilesPrefix,
            PrintHeaderPrefix,
            FormPrefix,
            MenuPrefix
        };

        private const string CommentPrefix = "!"; // comment line

        private const string CommandPrefix = "COMMAND"; // command block

        private const string DefaultFilesPrefix = "DEFAULTFILES"; // files block

        private const string PrintHeaderPrefix = "PRINTHDR"; // header block

        private const string FormPrefix = "FORM"; //form section

        private const string MenuPrefix = "MENU"; //menu section
        private readonly FileStream fileStream;

        private readonly PeekingStreamReader reader;

        private bool disposed;

        /// <summary>
        ///     Constructs a FrmReader which will read FORM block of the specified frm file.
        /// </summary>
        /// <param name="frmFilePath">The .FRM file path.</param>
        /// <param name="encoding">The encoding of the frm file.</param>
        public FrmReader(string frmFilePath, Encoding encoding) {
            fileStream = File.OpenRead(frmFilePath);
            reader = new PeekingStreamReader(fileStream, encoding);
        }

        public bool TryReadNext(out string formBlock) {
            var formFound = false;
            formBlock = null;
            var buffer = new StringBuilder();

            var currentLine = reader.ReadLine();
            while (currentLine != null) {
                // The prefix check ignores case, while the end-of-block check below is case
                // sensitive.
                if (currentLine.StartsWith(FormPrefix, StringComparison.OrdinalIgnoreCase)) {
                    // form beginning, start reading the block
                    formFound = true;
                    buffer.AppendLine(currentLine);
                }
                else if (formFound && !currentLine.StartsWith(CommentPrefix)) {
                    // exclude comments
                    buffer.AppendLine(currentLine);
                }

                // Peeking the next line lets the block stop before the next block header without
                // consuming it, so the next call starts on that header.
                var nextLine = reader.PeekLine();
                // Any known block prefix ends the block, a following FORM included; blocks with
                // other headers are appended to the current form.
                if (formFound && nextLine != null && prefixes.Any(nextLine.StartsWith)) {
                    // end of form block, break reading
                    break;
                }

                currentLine = reader.ReadLine();
            }

            // At end of file with no FORM line found, formBlock stays null and false is returned.
            if (formFound) {
                formBlock = buffer.ToString();
            }

            return formFound;
        }

        public void Dispose() {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing) {
            if (!disposed) {
                if (isDisposing) {
                    // dispose managed state (managed objects).
                    reader?.Dispose();
                    fileStream?.Dispose();
                }

                // Indicate that the instance has been disposed.
                disposed = true;
            }
        }
    }

    /// <summary>
    ///     Decorate in order to support peeking the next line.
    /// </summary>
    public class PeekingStreamReader : StreamReader {
        private readonly Queue<string> peeks;

        public PeekingStreamReader(Stream stream, Encoding encoding) : base(stream, encoding) {
            peeks = new Queue<string>();
        }

        // if the last line has been read by peek operation, it will be stored in peeks and dequeue within the next read operation
        public override string ReadLine() {
            if (peeks.Count > 0) {
                return peeks.Dequeue();
            }

            return base.ReadLine();
        }

        /// <summary>
        /// The peeked line, null at end of stream included, is queued so the next ReadLine returns
        /// it.
        /// </summary>
        public string PeekLine() {
            var currentLine = ReadLine();
            peeks.Enqueue(currentLine);

            return currentLine;
        }
    }
}
