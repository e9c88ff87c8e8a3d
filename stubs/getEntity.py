# Stand-in for the policy administration system's getEntity API, which can't be had here.
# GET /getEntity?policyNumber=N answers policy N of policies.json in the API's shape;
# an unknown number answers entityDetail null with a failure response.
import json
import os
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "policies.json")) as f:
    policies = json.load(f)


class GetEntity(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        if url.path != "/getEntity":
            self.send_error(404)
            return
        entity = policies.get(parse_qs(url.query).get("policyNumber", [""])[0])
        response = {"responseCode": "0", "responseMessage": "Success", "messages": []}
        if entity is None:
            response = {"responseCode": "1", "responseMessage": "Failure", "messages": [
                {"messageCode": "E404", "messageType": "Error", "messageDescription": "Policy not found"}]}
        body = json.dumps({"entityDetail": entity, "response": response}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("localhost", 8090), GetEntity).serve_forever()
