/*
 * Checks the AWS Signature Version 4 code against fixed Authorization values, and checks the
 * helpers it relies on: reading service and region from an endpoint, and trimming header values.
 * Each signing request carries its own x-amz-date header, so the date in the credential scope and
 * the signature come out the same on every run. Any change to canonical ordering, encoding or
 * trimming shows up as a different signature string.
 */
using System.Collections.Generic;
using System.Text;
using Fenrivel.AWS;
using UnityEngine;
using Xunit;

public class AWSSigningTests
{
    /// <summary>
    /// Key pair shared by every signing test; each expected signature is tied to these exact
    /// values.
    /// </summary>
    static readonly AWSCredentials Keys = new AWSCredentials("AKIDEXAMPLE", "wJalrXUtnFEMI/K7MDENG+bPxRfiCYEXAMPLEKEY");

    // Expected values made once with botocore's SigV4Auth for the same request. Header names
    // sort by byte order: '-' (0x2D) before '_' (0x5F).
    [Fact]
    public void SignedPostMatchesBotocore()
    {
        EngineHost.Reset();
        // Header names are given in mixed case and signed lower-cased. The explicit host header
        // matches the endpoint, and the JSON body is part of what gets signed, so editing any byte
        // of it changes the expected value.
        AWSRequest request = new AWSRequest("https://dynamodb.us-east-1.amazonaws.com", Encoding.UTF8.GetBytes("{\"Limit\":5}"),
            new Dictionary<string, string> { { "host", "dynamodb.us-east-1.amazonaws.com" }, { "Content-Type", "application/x-amz-json-1.0" },
                { "X-Amz-Target", "DynamoDB_20120810.ListTables" }, { "x-amz-date", "20150830T123600Z" },
                { "X-Amz-Meta-Foo_Bar", "one" }, { "X-Amz-Meta-Foo-Baz", "two" } }, null, null);
        // The request is passed by ref; the Authorization header is read back from it afterwards
        // with GetHeader.
        Keys.AddAuthorizationSignature(ref request);
        // Region us-east-1 and service dynamodb in the scope are read from the endpoint host.
        // SignedHeaders is every given header, lower-cased, sorted and joined with ';'.
        Assert.Equal("AWS4-HMAC-SHA256 Credential=AKIDEXAMPLE/20150830/us-east-1/dynamodb/aws4_request, SignedHeaders=content-type;host;x-amz-date;x-amz-meta-foo-baz;x-amz-meta-foo_bar;x-amz-target, Signature=0928c1eec4e899c97dda03c8cd21e6ac8b37523c127b65fd592e40dd8212586c", request.GetHeader("Authorization"));
    }

    // Query keys sort by byte order (uppercase first), as SigV4 asks; a key without '=' signs
    // with an empty value.
    [Fact]
    public void SignedGetWithQueryMatchesBotocore()
    {
        EngineHost.Reset();
        // A null body makes this a GET. The query dictionary is given as Version, marker, Action
        // but is signed in sorted order, and the space in "a b" must be percent-encoded.
        AWSRequest request = new AWSRequest("https://iam.amazonaws.com/", null,
            new Dictionary<string, string> { { "host", "iam.amazonaws.com" }, { "x-amz-date", "20150830T023600Z" } },
            new Dictionary<string, string> { { "Version", "2010-05-08" }, { "marker", "a b" }, { "Action", "ListUsers" } }, null);
        // GetAuthorizationSignature returns the header value itself rather than writing it into
        // the request.
        Assert.Equal("AWS4-HMAC-SHA256 Credential=AKIDEXAMPLE/20150830/us-east-1/iam/aws4_request, SignedHeaders=host;x-amz-date, Signature=508c19635e61f73201d6037bfc07cf60e0804e41226b97ab27605122af6472ad", Keys.GetAuthorizationSignature(request));
        // Here the query comes from the URL itself and no query dictionary is given. The s3 host
        // carries no region, so us-east-1 is used.
        request = new AWSRequest("https://s3.amazonaws.com/examplebucket?acl", null,
            new Dictionary<string, string> { { "host", "s3.amazonaws.com" }, { "x-amz-date", "20150830T023600Z" } }, null, null);
        Assert.Equal("AWS4-HMAC-SHA256 Credential=AKIDEXAMPLE/20150830/us-east-1/s3/aws4_request, SignedHeaders=host;x-amz-date, Signature=be68a7cc2e2e3fe3c95b451b84ac744d773c886a1167135e3ec23b900e5833a5", Keys.GetAuthorizationSignature(request));
    }

    [Fact]
    public void ServiceAndRegionComeFromTheEndpoint()
    {
        EngineHost.Reset();
        // Rows are endpoint, expected service, expected region. They cover a dashed s3 region
        // host, the bare s3 host, s3-external-1 mapped to us-east-1, a dotted service.region host,
        // and a loopback address that yields empty strings for both.
        string[][] cases = {
            new[] { "https://iam.amazonaws.com", "iam", "us-east-1" },
            new[] { "https://s3-us-west-2.amazonaws.com", "s3", "us-west-2" },
            new[] { "https://s3.amazonaws.com", "s3", "us-east-1" },
            new[] { "https://s3-external-1.amazonaws.com", "s3", "us-east-1" },
            new[] { "https://dynamodb.us-east-1.amazonaws.com", "dynamodb", "us-east-1" },
            new[] { "http://127.0.0.1:47120", "", "" },
        };
        foreach (string[] c in cases)
        {
            AWSRequest request = new AWSRequest(c[0], null);
            // Service and region are joined with '/' so a single assertion checks both.
            Assert.Equal(c[1] + "/" + c[2], request.GetServiceNamespace() + "/" + request.GetRegion());
        }
    }

    [Fact]
    public void TrimHeaderValueCollapsesSpacesOutsideQuotes()
    {
        EngineHost.Reset();
        // Leading and trailing spaces are dropped and each run of inner spaces becomes one space.
        Assert.Equal("a b c", AWSCredentialsUtility.TrimHeaderValue("  a   b c  ").ToString());
        // Spaces inside a quoted span are kept as they are, while runs outside it still collapse.
        Assert.Equal("a \"x  y\" b", AWSCredentialsUtility.TrimHeaderValue("a   \"x  y\"   b ").ToString());
        // With an unclosed quote, everything after it is kept unchanged, including the three
        // spaces.
        Assert.Equal("a \"b c", AWSCredentialsUtility.TrimHeaderValue("a  \"b   c").ToString());
        // A value made only of spaces trims to the empty string.
        Assert.Equal("", AWSCredentialsUtility.TrimHeaderValue("   ").ToString());
    }
}
