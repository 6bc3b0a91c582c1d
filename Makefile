SITE = stubs/site
BIN = $(SITE)/bin
MCS = mcs -nologo -t:library -r:System.Web -r:System.Web.Extensions -r:System.Data
STUBS = $(BIN)/Microsoft.SharePoint.dll $(BIN)/Telerik.Web.UI.dll
SERVE = fastcgi-mono-server4 /applications=/:$(CURDIR)/$(SITE) /socket=tcp:127.0.0.1:9000 & m=$$!; \
	nginx -p $(CURDIR)/$(SITE)/ -c $(CURDIR)/stubs/nginx.conf & n=$$!;

build: $(BIN)/RadGridAutoRefreshWebPart.dll

$(BIN)/%.dll: stubs/%.cs
	mkdir -p $(BIN)
	$(MCS) -out:$@ $<

$(BIN)/RadGridAutoRefreshWebPart.dll: src/RadGridAutoRefreshWebPart.cs $(STUBS)
	$(MCS) -out:$@ $< $(STUBS:%=-r:%)

tests/Tests.dll: tests/*.cs
	mcs -nologo -t:library -pkg:nunit -out:$@ $^

run: build
	$(SERVE) trap 'kill $$m $$n' INT TERM; wait

test: build tests/Tests.dll
	$(SERVE) nunit-console -nologo tests/Tests.dll; s=$$?; kill $$m $$n; exit $$s

.PHONY: build run test
