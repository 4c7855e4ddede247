/*
 * Reads a QIF text file in two passes and turns it into an array of transactionDetails, plus
 * account details when the file has an account block. findNumTrans makes the first pass: it
 * rejects any non-empty line whose first character is not a known QIF code, and it counts '^'
 * lines. parseFile calls it first, sizes transList from that count, then rereads the file. On that
 * second pass it fills the current entry field by field and moves transIndex on at each '^'.
 * Results stay in the public fields for the caller to read after parseFile returns.
 */
using System;
using System.Globalization;
using System.IO;

namespace MoneyManager
{
    public class mmQIFImport
    {
        /// <summary>
        /// Values start at 1. Each name matches one first character in lineType. Several letters
        /// mean something else inside an account block: 'T', 'D', 'N', 'L' and '$' map to other
        /// fields in accountInfoType.
        /// </summary>
        public enum qifLineType
        {
            AccountType = 1,
            Date,
            Amount,
            Address,
            Payee,
            EOT,
            TransNumber,
            Status,
            UnknownType,
            Memo,
            Category,
            CategorySplit,
            MemoSplit,
            AmountSplit
        }

        /// <summary>
        /// Used only while reading the lines after a "!Account" header, up to its closing "^" line.
        /// </summary>
        public enum qifAccountInfoType
        {
            Name = 1,
            AccountType,
            Description,
            CreditLimit,
            BalanceDate,
            Balance,
            EOT,
            UnknownType
        }

        /// <summary>
        /// Set once by the constructor and opened anew by each of the two passes, so the file must
        /// not change between findNumTrans and the rest of parseFile.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Counts every line that parseFile reads, blank ones included, except the line that closes
        /// an account block. That line is read by the loop condition, and the count is only raised
        /// in the loop body.
        /// </summary>
        public int numLines;
        public string accountType;
        /// <summary>
        /// Sized from the '^' count of findNumTrans. It holds one default-filled entry per counted
        /// line before any field is read.
        /// </summary>
        public transactionDetails[] transList;
        public accountDetails accountInfo;    // this structure holds account details
        /// <summary>
        /// Index of the entry that transaction lines are written into. It only moves forward, on a
        /// '^' line in the main loop.
        /// </summary>
        public int transIndex;

        // structure definitions
        public class transactionDetails
        {
            public string payee;
            public DateTime date;
            public double amount;
            public string address;
            public string transNumber;
            public string notes;
            public string transType;
            public string category;
            /// <summary>
            /// Any field whose line is missing keeps these defaults, so an entry with no 'D' line
            /// carries the time of its creation as its date.
            /// </summary>
            public transactionDetails()
            {
                payee = null;
                date = DateTime.Now;
                amount = 0;
                address = null;
                transNumber = null;
                notes = null;
                transType = null;
                category = null;
            }
        }

        public class accountDetails
        {
            public string name;
            public string type;
            public string description;
            public string creditLimit;
            public DateTime balanceDate;
            public double balance;
            public accountDetails()
            {
                name = null;
                type = null;
                description = null;
                creditLimit = null;
                balanceDate = DateTime.Now;
                balance = 0;
            }
        }

        /// <summary>
        /// Only stores the path. Nothing is read until findNumTrans or parseFile runs.
        /// </summary>
        public mmQIFImport(string FileName)
        {
            fileName = FileName;
        }

        /// <summary>
        /// Null and empty lines map to UnknownType, as do unlisted first characters; the account
        /// loop in parseFile ignores those lines.
        /// </summary>
        private qifAccountInfoType accountInfoType(string line)
        {
            if (line == null)
                return qifAccountInfoType.UnknownType;

            if (line.Length == 0)
                return qifAccountInfoType.UnknownType;

            switch (line[0])
            {
                case 'N':
                    return qifAccountInfoType.Name;
                case 'T':
                    return qifAccountInfoType.AccountType;
                case 'D':
                    return qifAccountInfoType.Description;
                case 'L':
                    return qifAccountInfoType.CreditLimit;
                case '/':
                    return qifAccountInfoType.BalanceDate;
                case '$':
                    return qifAccountInfoType.Balance;
                case '^':
                    return qifAccountInfoType.EOT;
                default:
                    return qifAccountInfoType.UnknownType;
            }
        }


        /// <summary>
        /// Null or empty gives UnknownType. Otherwise only the first character decides, so "PShop"
        /// is Payee whatever follows.
        /// </summary>
        private qifLineType lineType(string line)
        {
            if (line == null)
                return qifLineType.UnknownType;

            if (line.Length == 0)
                return qifLineType.UnknownType;

            switch (line[0])
            {
                case '!':
                    return qifLineType.AccountType;
                case 'D':
                    return qifLineType.Date;
                case 'T':
                    return qifLineType.Amount;
                case 'A':
                    return qifLineType.Address;
                case 'P':
                    return qifLineType.Payee;
                case '^':
                    return qifLineType.EOT;
                case 'N':
                    return qifLineType.TransNumber;
                case 'C':
                    return qifLineType.Status;
                case 'M':
                    return qifLineType.Memo;
                case 'L':
                    return qifLineType.Category;
                case 'S':
                    return qifLineType.CategorySplit;
                case 'E':
                    return qifLineType.MemoSplit;
                case '$':
                    return qifLineType.AmountSplit;
                default:
                    return qifLineType.UnknownType;
            }
        }

        // check for valid line endings - It MUST be CR-LF ie. Windows format
        private bool isLineOK(string line)
        {
            if (line.Length == 0)
                return false;

            // '/' passes this check even though lineType has no case for it, so such a line is
            // accepted and then ignored in the main loop.
            switch (line[0])
            {
                case '!':
                case 'D':
                case 'T':
                case 'N':
                case 'P':
                case 'M':
                case 'C':
                case '^':
                case 'A':
                case 'L':
                case 'S':
                case 'E':
                case '/':
                case '$':
                    return true;
            }

            return false;
        }

        private string getLineData(string line)
        {
            // Drops the one-character code and keeps the rest as is. "PGrocer" gives "Grocer", and
            // "^" gives an empty string.
            return line.Substring(1, line.Length - 1);
        }

        /// <summary>
        /// Validates the whole file before parseFile allocates anything. It counts every non-empty
        /// line starting with '^', including one that closes an account block.
        /// </summary>
        public int findNumTrans()
        {
            using (StreamReader sr = new StreamReader(fileName))
            {
                int numTrans = 0;
                string line = null;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Length != 0) // if empty line, SKIP
                    {
                        // validate correctness of line feeds
                        bool lineOK = isLineOK(line);
                        if (lineOK == false)
                        {
                            // Any line that fails isLineOK stops the count, so parseFile throws
                            // before transList is created.
                            throw new Exception("Problem reading QIF file. In-Correct format or Line Endings. The QIF Importer expects CRLF for each line.!");
                        }
                        switch (lineType(line))
                        {
                            case qifLineType.EOT:
                                numTrans++;
                                break;
                        }
                    }
                }
                return numTrans;
            }
        }

        public bool parseFile()
        {
            // A file with no '^' line returns false here, and no public field is touched.
            int numTrans = findNumTrans();
            if (numTrans < 1)
            {
                return false;
            }

            using (StreamReader sr = new StreamReader(fileName))
            {
                // instantiate the Transaction list
                transList = new transactionDetails[numTrans];
                for (int i = 0; i < numTrans; i++)
                {
                    transList[i] = new transactionDetails();
                }

                string line = null;
                // Both counters are reset, so calling parseFile again starts from the first entry.
                this.numLines = 0;
                transIndex = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    this.numLines++;
                    if (line.Length != 0) // if empty line, SKIP
                    {
                        // validate correctness of line feeds
                        bool lineOK = isLineOK(line);
                        if (lineOK == false)
                        {
                            throw new Exception("Problem reading QIF file. In-Correct format or Line Endings. The QIF Importer expects CRLF for each line.!");
                        }

                        switch (lineType(line))
                        {
                            case qifLineType.AccountType:
                                // "!Type:Bank" gives "Type:Bank". The bank, cash and credit-card
                                // types fall through to break and only record accountType.
                                accountType = getLineData(line);
                                if ((accountType != "Type:Bank") && (accountType != "Type:Cash") && (accountType != "Type:CCard"))
                                {
                                    // Any other header besides "Account" makes parseFile return
                                    // false at once, with transList partly filled and the stream
                                    // closed by the using block.
                                    if (accountType == "Account")
                                    {
                                        accountInfo = new accountDetails();
                                        // These lines skip the isLineOK check. The loop stops only
                                        // at a line that is exactly "^", and the main loop never
                                        // sees that line, so transIndex is not moved for it.
                                        while ((line = sr.ReadLine()) != null && line != "^")
                                        // loop read each Account line until EOT
                                        {
                                            this.numLines++;
                                            switch (accountInfoType(line))
                                            {
                                                case qifAccountInfoType.Name:
                                                    accountInfo.name = getLineData(line);
                                                    break;
                                                case qifAccountInfoType.AccountType:
                                                    accountInfo.type = getLineData(line);
                                                    break;
                                                case qifAccountInfoType.Description:
                                                    accountInfo.description = getLineData(line);
                                                    break;
                                                case qifAccountInfoType.CreditLimit:
                                                    accountInfo.creditLimit = getLineData(line);
                                                    break;
                                                case qifAccountInfoType.BalanceDate:
                                                    accountInfo.balanceDate = Convert.ToDateTime(getLineData(line));
                                                    break;
                                                case qifAccountInfoType.Balance:
                                                    // QIF numbers use a dot for decimals, whatever the
                                                    // culture.
                                                    accountInfo.balance = Convert.ToDouble(getLineData(line), CultureInfo.InvariantCulture);
                                                    break;
                                            } // end of switch
                                        } // end of while loop
                                        // A file that ends inside the account block counts as a
                                        // success with no transactions read.
                                        if (line == null)
                                            return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                break;
                            case qifLineType.Payee:
                                // Writes to the current entry. Later 'P' lines before the next '^'
                                // overwrite earlier ones.
                                transList[transIndex].payee = getLineData(line);
                                break;
                            case qifLineType.Amount:
                                // The sign is split off as the type. "T-25.50" gives amount 25.5 and
                                // "W", and zero counts as "D". QIF numbers use a dot for decimals,
                                // whatever the culture.
                                double factor = Convert.ToDouble(getLineData(line), CultureInfo.InvariantCulture);
                                // use absolute value here
                                transList[transIndex].amount = Math.Abs(factor);
                                // if factor is negative, the transaction is a withdrawal else it's a deposit
                                if (factor < 0)
                                    transList[transIndex].transType = "W";
                                else
                                    transList[transIndex].transType = "D";
                                break;
                            case qifLineType.Address:
                                // Repeated 'A' lines are joined with no separator. "A12 Main St"
                                // then "ATown" gives "12 Main StTown", because the null start acts
                                // as empty.
                                transList[transIndex].address += getLineData(line);
                                break;
                            case qifLineType.Date:
                                // Parsed with the current culture's date rules, unlike the
                                // amounts. A text it cannot read throws.
                                transList[transIndex].date = Convert.ToDateTime(getLineData(line));
                                break;
                            case qifLineType.TransNumber:
                                transList[transIndex].transNumber = getLineData(line);
                                break;
                            case qifLineType.Memo:
                                transList[transIndex].notes = getLineData(line);
                                break;
                            case qifLineType.Category:
                                this.transList[this.transIndex].category = this.getLineData(line);
                                break;
                            // Split lines and the cleared status are matched only so they fall
                            // through without changing the entry.
                            case qifLineType.CategorySplit:
                                break;
                            case qifLineType.MemoSplit:
                                break;
                            case qifLineType.AmountSplit:
                                break;
                            case qifLineType.Status:
                                break;
                            case qifLineType.EOT:
                                // Closes the current transaction. The fields of the next one go
                                // into the following array entry.
                                this.transIndex++;
                                break;
                        }
                    } // end of if line empty
                } // end of while loop
                // Reached after the whole file has been read, however many entries were filled.
                return true;
            }
        }
    }
}
